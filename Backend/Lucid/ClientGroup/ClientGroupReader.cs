/*
 * Answers client group queries straight from the Lucid store: a single lookup by id, and a listing
 * that can be narrowed to the groups holding one client.
 */
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.ClientGroup;

public class ClientGroupReader : IClientGroupReader
{
    private readonly LucidStore store;

    public ClientGroupReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<ClientGroupModel> HandleAsync(ClientGroupGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientGroupModel>(store, query));

    /// <summary>
    /// With no ClientId in the query every group passes; otherwise a group passes only when its
    /// ClientIds contains that id, and a group whose ClientIds is null is left out instead of
    /// throwing.
    /// </summary>
    public Task<PagedResult<ClientGroupModel>> HandleAsync(ClientGroupGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ClientGroupModel>(store, query,
            g => query.ClientId == null || g.ClientIds?.Contains(query.ClientId) == true));
}
