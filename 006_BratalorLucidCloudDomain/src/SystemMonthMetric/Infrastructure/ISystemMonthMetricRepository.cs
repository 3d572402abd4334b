using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure;

/// <summary>
/// Loads and saves SystemMonthMetric aggregates.
/// </summary>
public interface ISystemMonthMetricRepository : IAggregateRepository<SystemMonthMetricIdentifier, SystemMonthMetricAggregate, SystemMonthMetricModel>
{
}
