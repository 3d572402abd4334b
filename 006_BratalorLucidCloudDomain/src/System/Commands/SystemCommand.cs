/*
 * Binds a system request type to a SystemIdentifier, passing both and an optional user id
 * unchanged to the base aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Commands;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands;

public class SystemCommand<T> : AggregateCommand<SystemIdentifier, T>
    where T : ISystemRequest
{
    public SystemCommand(SystemIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
    {
    }
}
