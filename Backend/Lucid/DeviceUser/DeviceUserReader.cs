/*
 * Answers device user queries from the Lucid store: one lookup by id, and a listing with no extra
 * filter beyond the query's own criteria.
 */
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.DeviceUser;

public class DeviceUserReader : IDeviceUserReader
{
    private readonly LucidStore store;

    public DeviceUserReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<DeviceUserModel> HandleAsync(DeviceUserGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DeviceUserModel>(store, query));

    /// <summary>
    /// Unlike the client group reader, no extra predicate is passed, so LucidQuery.Find applies
    /// only the query itself.
    /// </summary>
    public Task<PagedResult<DeviceUserModel>> HandleAsync(DeviceUserGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<DeviceUserModel>(store, query));
}
