/*
 * Pairs a ClientNoteIdentifier with a request limited to IClientNoteRequest types and with the
 * acting user id, all passed to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands
{
    public class ClientNoteCommand<T> : AggregateCommand<ClientNoteIdentifier, T> where T: IClientNoteRequest
    {
        public ClientNoteCommand(ClientNoteIdentifier identifier, T request, string userId) : base(identifier, request, userId)
        {
        }
    }
}
