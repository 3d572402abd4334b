/*
 * Command envelope for client group operations. It ties a group identifier to one request type and
 * an optional acting user id, which are passed to the base command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands
{
    public class ClientGroupCommand<T> : AggregateCommand<ClientGroupIdentifier, T>
        where T : IClientGroupRequest
    {
        public ClientGroupCommand(ClientGroupIdentifier identifier, T request, string userId = default) 
            : base(identifier, request, userId)
        {
        }
    }
}
