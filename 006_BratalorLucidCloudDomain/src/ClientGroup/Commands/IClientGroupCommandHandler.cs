/*
 * Write side for client groups, dispatched on the request type wrapped in ClientGroupCommand.
 * Create and change return the resulting group model, while remove returns a bare Task with
 * nothing to read back.
 */
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands;

public interface IClientGroupCommandHandler
{
    Task<ClientGroupModel> HandleAsync(ClientGroupCommand<ClientGroupChangeRequest> command, CancellationToken cancellationToken = default);
    Task<ClientGroupModel> HandleAsync(ClientGroupCommand<ClientGroupCreateRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(ClientGroupCommand<ClientGroupRemoveRequest> command, CancellationToken cancellationToken = default);
}
