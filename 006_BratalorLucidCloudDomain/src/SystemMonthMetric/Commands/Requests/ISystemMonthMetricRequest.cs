using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

/// <summary>
/// Marks the requests that SystemMonthMetric commands carry.
/// </summary>
public interface ISystemMonthMetricRequest : IAggregateRequest
{
}
