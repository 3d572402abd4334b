/*
 * Reads and writes account food entries in the Insights store. A single entry is read by id and a
 * list through the shared reading helpers, with no filter of this file's own. Writes go through
 * the generic aggregate repository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountFood.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountFood.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using Bratalor.Insights.Cloud.Domain.AccountFood.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountFood;

public class AccountFoodReader : IAccountFoodReader
{
    private readonly InsightsStore store;

    public AccountFoodReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById is given the query itself to find one entry.
    /// </summary>
    public Task<AccountFoodModel> HandleAsync(AccountFoodGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountFoodModel>(store, query));

    /// <summary>
    /// The list follows InsightsReading.Find's convention as it stands, with no extra in-memory
    /// step.
    /// </summary>
    public Task<PagedResult<AccountFoodModel>> HandleAsync(AccountFoodGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AccountFoodModel>(store, query));
}

/// <summary>
/// Food aggregates are written to the Insights store, the same store type the reader is given.
/// </summary>
public class AccountFoodRepository : AggregateRepository<AccountFoodIdentifier, AccountFoodAggregate, AccountFoodModel>, IAccountFoodRepository
{
    public AccountFoodRepository(InsightsStore store)
        : base(store)
    {
    }
}
