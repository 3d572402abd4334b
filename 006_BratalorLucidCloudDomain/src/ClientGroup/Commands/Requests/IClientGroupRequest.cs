using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests;

/// <summary>
/// Marks the requests that ClientGroup commands carry.
/// </summary>
public interface IClientGroupRequest : IAggregateRequest
{
}
