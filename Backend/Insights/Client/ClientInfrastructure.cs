/*
 * Handles client ids, reads and writes over the Insights store. The id generator draws per-account
 * sequence values and checks each one against the stored clients. The reader adds in-memory
 * filters for fields that sit one level down in a client record. Because the reader always passes
 * such a filter, listing and counting load the whole client collection and page it in memory.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Client;

/// <summary>Ids per account, skipping those in use: the account create stores its master client as "1" without asking.</summary>
public class ClientIdGenerator : IClientIdGenerator
{
    private readonly IdSequence ids;
    private readonly InsightsStore store;

    public ClientIdGenerator(IdSequence ids, InsightsStore store)
    {
        this.ids = ids;
        this.store = store;
    }

    /// <summary>
    /// Keeps drawing from the account's sequence until a value has no stored client. For example,
    /// if the sequence yields 1 and Accounts/5/Clients/1 already exists, 1 is discarded and 2 is
    /// returned if free. Every skipped value stays consumed.
    /// </summary>
    public async Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default)
    {
        string id;
        do
        {
            // The sequence name and the stored path share the prefix Accounts/{accountId}/Clients,
            // so each drawn value is checked at exactly the path a client with that id would
            // occupy.
            id = await ids.NextAsync($"Accounts/{accountId}/Clients");
        }
        while (store.Get($"Accounts/{accountId}/Clients/{id}") != null);
        return id;
    }
}

public class ClientReader : IClientReader
{
    private readonly InsightsStore store;

    public ClientReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Looks the client up by the query's identifier through the shared lookup.
    /// </summary>
    public Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientModel>(store, query));

    /// <summary>
    /// The extra filter sends even paged queries through the in-memory path. A null query field
    /// means no filter on that field, and Email compares case-insensitively. The Has flags test
    /// whether a value is present. The date bounds exclude clients with no remote link, because a
    /// null LinkedDate compares false.
    /// </summary>
    public Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ClientModel>(store, query, all => all.Where(c => Matches(c, query))));

    /// <summary>
    /// A missing inner query is replaced by an empty one, which is written back into the incoming
    /// query object. Count is the number of all matches, not the size of one page, because both
    /// result paths set Count from the full list.
    /// </summary>
    public Task<CountResultModel> HandleAsync(ClientGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new CountResultModel { Count = InsightsReading.Find<ClientModel>(store, query.Query ??= new ClientGetAllQuery(), all => all.Where(c => Matches(c, query.Query))).Count });

    /// <summary>The filters on the contact email and the remote link, which the models carry one level down.</summary>
    private static bool Matches(ClientModel c, ClientGetAllQuery q) =>
        (q.Email == null || string.Equals(c.ContactInfo?.Email, q.Email, StringComparison.OrdinalIgnoreCase))
        && (q.HasParentId == null || !string.IsNullOrEmpty(c.ParentId) == q.HasParentId)
        && (q.HasReferredByClientId == null || !string.IsNullOrEmpty(c.ReferredByClientId) == q.HasReferredByClientId)
        && (q.HasRemoteClient == null || (c.RemoteClient != null) == q.HasRemoteClient)
        && (q.RemoteClientAccountId == null || c.RemoteClient?.AccountId == q.RemoteClientAccountId)
        && (q.RemoteClientId == null || c.RemoteClient?.Id == q.RemoteClientId)
        && (q.LinkedOnOrAfter == null || c.RemoteClient?.LinkedDate >= q.LinkedOnOrAfter)
        && (q.LinkedBefore == null || c.RemoteClient?.LinkedDate < q.LinkedBefore);
}

/// <summary>
/// All storage work comes from the generic base; this type only fixes the type parameters.
/// </summary>
public class ClientRepository : AggregateRepository<ClientIdentifier, ClientAggregate, ClientModel, IClientRequest>, IClientRepository
{
    public ClientRepository(InsightsStore store)
        : base(store)
    {
    }
}
