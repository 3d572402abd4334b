/*
 * Reads account product groups from LucidStore, either by id or as a page optionally narrowed to
 * one distributor.
 */
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountProductGroup;

public class AccountProductGroupReader : IAccountProductGroupReader
{
    private readonly LucidStore store;

    public AccountProductGroupReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AccountProductGroupModel> HandleAsync(AccountProductGroupGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountProductGroupModel>(store, query));

    /// <summary>
    /// With DistributorId set, a group matches only if its DistributorIds list contains that id; a
    /// group whose list is null fails, because null == true is false. With no DistributorId, every
    /// group passes.
    /// </summary>
    public Task<PagedResult<AccountProductGroupModel>> HandleAsync(AccountProductGroupGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountProductGroupModel>(store, query,
            g => query.DistributorId == null || g.DistributorIds?.Contains(query.DistributorId) == true));
}
