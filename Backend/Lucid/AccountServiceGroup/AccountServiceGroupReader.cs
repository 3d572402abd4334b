/*
 * Reads account service groups from LucidStore, either by id or as a page, with no calculated
 * properties and no filter of its own.
 */
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountServiceGroup;

public class AccountServiceGroupReader : IAccountServiceGroupReader
{
    private readonly LucidStore store;

    public AccountServiceGroupReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AccountServiceGroupModel> HandleAsync(AccountServiceGroupGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountServiceGroupModel>(store, query));

    /// <summary>
    /// Passes the query straight to LucidQuery.Find with no predicate or ordering, so paging and
    /// any filtering come only from how Find handles the query.
    /// </summary>
    public Task<PagedResult<AccountServiceGroupModel>> HandleAsync(AccountServiceGroupGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountServiceGroupModel>(store, query));
}
