using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;

/// <summary>
/// Loads and saves MonthAccountMetric aggregates.
/// </summary>
public interface IMonthAccountMetricRepository : IAggregateRepository<MonthAccountMetricIdentifier, MonthAccountMetricAggregate, MonthAccountMetricModel>
{
}
