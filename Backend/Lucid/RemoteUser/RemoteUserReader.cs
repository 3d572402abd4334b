/*
 * Reads remote users from LucidStore, one by id or as a page sorted as the query asks.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.RemoteUser;

public class RemoteUserReader : IRemoteUserReader
{
    private readonly LucidStore store;

    public RemoteUserReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<RemoteUserModel> HandleAsync(RemoteUserGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<RemoteUserModel>(store, query));

    public Task<PagedResult<RemoteUserModel>> HandleAsync(RemoteUserGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Any direction other than Desc, including an unset one, sorts ascending.
        var descending = query.OrderByDirection == OrderByDirectionEnum.Desc;
        // Sorting happens after filtering and before paging, so continuation offsets refer to the
        // sorted list. Id sorts as a string, so "10" comes before "9". Any other OrderBy value,
        // including the default, sorts by creation date, with users lacking AggregateInfo counted
        // as DateTime.MinValue.
        return Task.FromResult(LucidQuery.Find<RemoteUserModel>(store, query, order: models => query.OrderBy switch
        {
            RemoteUserOrderByEnum.Id => LucidQuery.Sort(models, u => u.Id, descending),
            RemoteUserOrderByEnum.LastModifiedDate => LucidQuery.Sort(models, LucidQuery.Modified, descending),
            _ => LucidQuery.Sort(models, LucidQuery.Created, descending),
        }));
    }
}
