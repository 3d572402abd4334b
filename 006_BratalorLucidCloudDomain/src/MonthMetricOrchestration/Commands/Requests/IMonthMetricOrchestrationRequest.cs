using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands.Requests;

/// <summary>
/// Marks the requests that MonthMetricOrchestration commands carry.
/// </summary>
public interface IMonthMetricOrchestrationRequest : IAggregateRequest
{
}
