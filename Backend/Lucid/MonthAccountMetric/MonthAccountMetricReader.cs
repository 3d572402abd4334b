/*
 * Reads monthly account metrics from LucidStore, one by id through QueryFilter.GetById or as a
 * page through LucidQuery.Find.
 */
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.MonthAccountMetric;

public class MonthAccountMetricReader : IMonthAccountMetricReader
{
    private readonly LucidStore store;

    public MonthAccountMetricReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<MonthAccountMetricModel>(store, query));

    /// <summary>
    /// Because no test of its own is passed, narrowing comes only from the query's parent path and
    /// the QueryFilter convention inside LucidQuery.Find. Results keep collection order and default
    /// to 100 per page.
    /// </summary>
    public Task<PagedResult<MonthAccountMetricModel>> HandleAsync(MonthAccountMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<MonthAccountMetricModel>(store, query));
}
