using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;

/// <summary>
/// Reads MonthMetricOrchestration records.
/// </summary>
public interface IMonthMetricOrchestrationReader : IOrchestrationSequentialReader<MonthMetricOrchestrationModel>
{
}
