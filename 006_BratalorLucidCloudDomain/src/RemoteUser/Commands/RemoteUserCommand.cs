using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands;

/// <summary>
/// Wraps a RemoteUser request with its identifier and the acting user.
/// </summary>
public class RemoteUserCommand<T> : AggregateCommand<RemoteUserIdentifier, T>
    where T : IRemoteUserRequest
{
    public RemoteUserCommand(RemoteUserIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
