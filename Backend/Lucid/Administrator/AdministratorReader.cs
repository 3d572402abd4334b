/*
 * Reads administrators from LucidStore, either singly by id through QueryFilter or as a page from
 * LucidQuery.Find ordered by a time stamp.
 */
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Administrator;

public class AdministratorReader : IAdministratorReader
{
    private readonly LucidStore store;

    public AdministratorReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AdministratorModel> HandleAsync(AdministratorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AdministratorModel>(store, query));

    /// <summary>
    /// No filter is applied beyond Find's handling of the query; LastModifiedDate picks the
    /// modified time, any other OrderBy picks the created time, and Desc reverses the sort.
    /// </summary>
    public Task<PagedResult<AdministratorModel>> HandleAsync(AdministratorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AdministratorModel>(store, query, order: models => LucidQuery.Sort(models,
            m => query.OrderBy == AdministratorOrderByEnum.LastModifiedDate ? LucidQuery.Modified(m) : LucidQuery.Created(m),
            query.OrderByDirection == OrderByDirectionEnum.Desc)));
}
