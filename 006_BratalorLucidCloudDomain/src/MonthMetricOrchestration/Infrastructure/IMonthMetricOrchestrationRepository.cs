using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates MonthMetricOrchestration records.
/// </summary>
public interface IMonthMetricOrchestrationRepository : IOrchestrationRepository<MonthMetricOrchestrationIdentifier, MonthMetricOrchestrationModel>
{
}
