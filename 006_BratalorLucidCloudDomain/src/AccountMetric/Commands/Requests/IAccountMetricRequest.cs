using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;

/// <summary>
/// Marks the requests that AccountMetric commands carry.
/// </summary>
public interface IAccountMetricRequest : IAggregateRequest
{
}
