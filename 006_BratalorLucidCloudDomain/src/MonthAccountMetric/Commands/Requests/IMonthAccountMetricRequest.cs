using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;

/// <summary>
/// Marks the requests that MonthAccountMetric commands carry.
/// </summary>
public interface IMonthAccountMetricRequest : IAggregateRequest
{
}
