using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;

/// <summary>
/// Marks the requests that System commands carry.
/// </summary>
public interface ISystemRequest : IAggregateRequest
{
}
