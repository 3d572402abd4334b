/*
 * Stores and reads Compass subscription import records in Central's document store. The repository
 * adds a lookup by subscription id on top of the inherited aggregate storage. The reader answers
 * by-id queries through QueryFilter and list queries through CentralPage, with no test or ordering
 * of its own.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionCompassImport;

/// <summary>
/// GetByCustomerIdAsync loads every document in the SubscriptionCompassImports collection and
/// filters in memory. It compares each model's Id, not a customer field, with its argument, so its
/// cost grows with the whole collection.
/// </summary>
public class SubscriptionCompassImportRepository : AggregateRepository<SubscriptionCompassImportIdentifier, SubscriptionCompassImportAggregate, SubscriptionCompassImportModel>, ISubscriptionCompassImportRepository
{
    public SubscriptionCompassImportRepository(CentralStore store)
        : base(store)
    {
    }

    /// <summary>The imports whose id is this subscription's (an import's id is its subscription's id).</summary>
    public Task<IEnumerable<SubscriptionCompassImportModel>> GetByCustomerIdAsync(string subscriptionId, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<SubscriptionCompassImportModel>>(QueryFilter.All<SubscriptionCompassImportModel>(Store, "SubscriptionCompassImports").Where(m => m.Id == subscriptionId).ToList());
}

public class SubscriptionCompassImportReader : ISubscriptionCompassImportReader
{
    private readonly CentralStore store;

    public SubscriptionCompassImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<SubscriptionCompassImportModel?> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SubscriptionCompassImportModel>(store, query));

    /// <summary>
    /// With no where, order or own arguments, every query field goes to the store's convention
    /// filter, and the result is paged in the order the filter returns it.
    /// </summary>
    public Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<SubscriptionCompassImportModel>(store, query));
}
