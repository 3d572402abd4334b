/*
 * Serves system month metrics from LucidStore. A lookup by id goes straight to
 * QueryFilter.GetById. The list query hands LucidQuery.Find a predicate and a sort. With a null
 * BeforeMonthId every month passes; otherwise only ids strictly before it in ordinal order pass,
 * so the named month itself is left out. The sort runs ascending by id unless the direction is
 * Desc.
 */
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.SystemMonthMetric;

public class SystemMonthMetricReader : ISystemMonthMetricReader
{
    private readonly LucidStore store;

    public SystemMonthMetricReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The query object itself is handed over as the key source, while the user notification reader
    /// builds an identifier from its query instead.
    /// </summary>
    public Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SystemMonthMetricModel>(store, query));

    /// <summary>Months (ids yyyy-MM sort as text) before BeforeMonthId when it is set, in the direction asked for.</summary>
    public Task<PagedResult<SystemMonthMetricModel>> HandleAsync(SystemMonthMetricGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<SystemMonthMetricModel>(store, query,
            m => query.BeforeMonthId == null || string.CompareOrdinal(m.Id, query.BeforeMonthId) < 0,
            models => LucidQuery.Sort(models, m => m.Id, query.OrderByDirection == OrderByDirectionEnum.Desc)));
}
