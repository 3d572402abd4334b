/*
 * Reads clients from LucidStore. Before handing a predicate to LucidQuery.Find, the list path
 * builds two optional sets of client ids from other documents: client-group membership and scan
 * history.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Client;

public class ClientReader : IClientReader
{
    private readonly LucidStore store;

    public ClientReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientModel>(store, query));

    /// <summary>
    /// Beyond the stored fields: the e-mail and linked user, whether a parent is set, membership of a client group,
    /// and a scan of the account's within ScanOnOrAfter..ScanBefore.
    /// </summary>
    public Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Every path below is built from this prefix, so the group and scan lookups stay within
        // the queried account.
        var account = $"Accounts/{query.AccountId}";
        // A missing group document or a null ClientIds list yields an empty set, so no client
        // matches instead of the filter being dropped.
        var groupClientIds = query.ClientGroupId == null ? null
            : store.Get($"{account}/ClientGroups/{query.ClientGroupId}")?.ToModel<ClientGroupModel>().ClientIds?.ToHashSet() ?? new HashSet<string>();
        // Scans are matched by path prefix with a trailing slash, so Accounts/1/ does not pick up
        // scans under Accounts/12; the window includes ScanOnOrAfter and excludes ScanBefore.
        var scannedClientIds = query.ScanOnOrAfter == null && query.ScanBefore == null ? null
            : store.Collection("Scans").Where(d => d.Path.StartsWith(account + "/")).Select(d => d.ToModel<ScanModel>())
                .Where(s => (query.ScanOnOrAfter == null || LucidQuery.Created(s) >= query.ScanOnOrAfter) && (query.ScanBefore == null || LucidQuery.Created(s) < query.ScanBefore))
                .Select(s => s.ClientId).ToHashSet();
        // Email is compared ignoring case, and HasParentId treats a null or empty ParentId as
        // having no parent.
        return Task.FromResult(LucidQuery.Find<ClientModel>(store, query,
            c => (query.Email == null || string.Equals(c.ContactInfo?.Email, query.Email, StringComparison.OrdinalIgnoreCase))
                && (query.UserId == null || c.RemoteClient?.UserId == query.UserId)
                && (query.HasParentId == null || !string.IsNullOrEmpty(c.ParentId) == query.HasParentId)
                && (groupClientIds == null || groupClientIds.Contains(c.Id))
                && (scannedClientIds == null || scannedClientIds.Contains(c.Id))));
    }
}
