/*
 * Reads and writes account metrics in the Insights store. A single metric is read by id and a list
 * under InsightsReading.Find's convention, with no filter of this file's own. Writes go through
 * the generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountMetric;

public class AccountMetricReader : IAccountMetricReader
{
    private readonly InsightsStore store;

    public AccountMetricReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The whole query is handed to QueryFilter.GetById as the identifier.
    /// </summary>
    public Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountMetricModel>(store, query));

    /// <summary>
    /// The page comes straight from Find, and nothing is filtered or sorted here.
    /// </summary>
    public Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountMetricModel>(store, query));
}

/// <summary>
/// Metric aggregates are written to the Insights store, the same store type the reader is given.
/// </summary>
public class AccountMetricRepository : AggregateRepository<AccountMetricIdentifier, AccountMetricAggregate, AccountMetricModel>, IAccountMetricRepository
{
    public AccountMetricRepository(InsightsStore store)
        : base(store)
    {
    }
}
