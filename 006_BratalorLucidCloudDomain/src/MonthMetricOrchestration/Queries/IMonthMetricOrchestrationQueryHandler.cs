using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Queries;

/// <summary>
/// Query entry point for MonthMetricOrchestration records.
/// </summary>
public interface IMonthMetricOrchestrationQueryHandler : IOrchestrationQueryHandler<MonthMetricOrchestrationModel>
{
}
