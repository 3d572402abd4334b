/*
 * Reads account metrics from LucidStore with no calculated properties, either by id through
 * QueryFilter or as a page from LucidQuery.Find with no extra filter, ordered by time.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountMetric;

public class AccountMetricReader : IAccountMetricReader
{
    private readonly LucidStore store;

    public AccountMetricReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountMetricModel>(store, query));

    /// <summary>
    /// Only LastModifiedDate selects the modified time; every other OrderBy value, including the
    /// default, sorts by created time, and only Desc reverses the order.
    /// </summary>
    public Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountMetricModel>(store, query, order: models => LucidQuery.Sort(models,
            m => query.OrderBy == AccountMetricOrderByEnum.LastModifiedDate ? LucidQuery.Modified(m) : LucidQuery.Created(m),
            query.OrderByDirection == OrderByDirectionEnum.Desc)));
}
