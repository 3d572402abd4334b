using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;

/// <summary>
/// Marks the requests that RemoteUser commands carry.
/// </summary>
public interface IRemoteUserRequest : IAggregateRequest
{
}
