/*
 * Persists and reads NetSuite service credit subscription import records in Central's document
 * store. The repository overrides InsertAsync and UpdateAsync to call the base Insert and Update
 * directly. The reader answers by-id and list queries through QueryFilter and CentralPage with no
 * filtering of its own.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionServiceCreditNetSuiteImport;

public class SubscriptionServiceCreditNetSuiteImportRepository : AggregateRepository<SubscriptionServiceCreditNetSuiteImportIdentifier, SubscriptionServiceCreditNetSuiteImportAggregate, SubscriptionServiceCreditNetSuiteImportModel>, ISubscriptionServiceCreditNetSuiteImportRepository
{
    public SubscriptionServiceCreditNetSuiteImportRepository(CentralStore store)
        : base(store)
    {
    }

    /// <summary>
    /// Forwards the aggregate and creating user id to the base Insert and passes null in its other
    /// two places. The cancellation token is not passed on.
    /// </summary>
    public Task<SubscriptionServiceCreditNetSuiteImportModel> InsertAsync(SubscriptionServiceCreditNetSuiteImportAggregate aggregate, string createdByUserId = null, CancellationToken token = default) =>
        Insert(aggregate, null, createdByUserId, null);

    /// <summary>
    /// The same as InsertAsync for updates: the aggregate with its metadata and the user id go to
    /// the base Update, null fills the other two places, and the token is not used.
    /// </summary>
    public Task<SubscriptionServiceCreditNetSuiteImportModel> UpdateAsync(AggregateWithMetadata<SubscriptionServiceCreditNetSuiteImportAggregate> aggregateWithMetadata, string userId = null, CancellationToken token = default) =>
        Update(aggregateWithMetadata, null, userId, null);
}

public class SubscriptionServiceCreditNetSuiteImportReader : ISubscriptionServiceCreditNetSuiteImportReader
{
    private readonly CentralStore store;

    public SubscriptionServiceCreditNetSuiteImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SubscriptionServiceCreditNetSuiteImportModel>(store, query));

    /// <summary>
    /// With no where, order or own arguments, the query's fields go straight to the store's
    /// convention filter before paging.
    /// </summary>
    public Task<PagedResult<SubscriptionServiceCreditNetSuiteImportModel>> HandleAsync(SubscriptionServiceCreditNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<SubscriptionServiceCreditNetSuiteImportModel>(store, query));
}
