/*
 * Reads per-month account metrics from LucidStore without adding calculated properties. By-id
 * lookups go through QueryFilter. The list path keeps only ids ordinally below BeforeMonthId and
 * sorts by the id text itself, so months come back in the string order of their ids. The month
 * equal to BeforeMonthId is left out because the comparison is strict.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountMonthMetric;

public class AccountMonthMetricReader : IAccountMonthMetricReader
{
    private readonly LucidStore store;

    public AccountMonthMetricReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Returns whatever QueryFilter.GetById finds for the query, with no further processing.
    /// </summary>
    public Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AccountMonthMetricModel>(store, query));

    /// <summary>Months (ids yyyy-MM sort as text) before BeforeMonthId when it is set, in the direction asked for.</summary>
    public Task<PagedResult<AccountMonthMetricModel>> HandleAsync(AccountMonthMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<AccountMonthMetricModel>(store, query,
            m => query.BeforeMonthId == null || string.CompareOrdinal(m.Id, query.BeforeMonthId) < 0,
            models => LucidQuery.Sort(models, m => m.Id, query.OrderByDirection == OrderByDirectionEnum.Desc)));
}
