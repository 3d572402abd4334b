using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;

/// <summary>
/// Marks the requests that AccountMonthMetric commands carry.
/// </summary>
public interface IAccountMonthMetricRequest : IAggregateRequest
{
}
