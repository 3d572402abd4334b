/*
 * Persists system month metric aggregates through the generic AggregateRepository over LucidStore.
 * Unlike the service and system repositories, it passes no request type argument.
 */
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.SystemMonthMetric;

public class SystemMonthMetricRepository : AggregateRepository<SystemMonthMetricIdentifier, SystemMonthMetricAggregate, SystemMonthMetricModel>, ISystemMonthMetricRepository
{
    public SystemMonthMetricRepository(LucidStore store)
        : base(store)
    {
    }
}
