/*
 * Reads and stores currency exchange rates through the shared InsightsStore. The reader answers a
 * single by-id query, and the repository adds nothing to its AggregateRepository base.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Aggregate;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Models;
using Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.CurrencyExchangeRate;

public class CurrencyExchangeRateReader : ICurrencyExchangeRateReader
{
    private readonly InsightsStore store;

    public CurrencyExchangeRateReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Unlike the other readers here, the identifier is built from the query's Id and CurrencyId
    /// rather than passing the query itself, so both parts of this composite key must be set.
    /// </summary>
    public Task<CurrencyExchangeRateModel> HandleAsync(CurrencyExchangeRateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CurrencyExchangeRateModel>(store, new CurrencyExchangeRateIdentifier(query.Id, query.CurrencyId)));
}

/// <summary>
/// All loading and saving comes from the base; this class only fixes the generic types and supplies
/// the store.
/// </summary>
public class CurrencyExchangeRateRepository : AggregateRepository<CurrencyExchangeRateIdentifier, CurrencyExchangeRateAggregate, CurrencyExchangeRateModel>, ICurrencyExchangeRateRepository
{
    public CurrencyExchangeRateRepository(InsightsStore store)
        : base(store)
    {
    }
}
