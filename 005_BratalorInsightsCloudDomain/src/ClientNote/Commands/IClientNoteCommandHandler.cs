/*
 * Write contract for client notes, with one HandleAsync overload per wrapped request type: one
 * creates a note and one changes it. Each returns the resulting ClientNoteModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands
{
    public interface IClientNoteCommandHandler
    {
        Task<ClientNoteModel> HandleAsync(ClientNoteCommand<ClientNoteCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ClientNoteModel> HandleAsync(ClientNoteCommand<ClientNoteChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
