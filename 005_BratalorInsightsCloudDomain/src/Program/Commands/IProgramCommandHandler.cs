/*
 * Declares three HandleAsync overloads, each chosen by the request type wrapped in ProgramCommand.
 * Each returns the resulting ProgramModel asynchronously and takes an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Models;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands
{
    public interface IProgramCommandHandler
    {
        Task<ProgramModel> HandleAsync(ProgramCommand<ProgramAddRequest> command, CancellationToken cancellationToken = default);
        Task<ProgramModel> HandleAsync(ProgramCommand<ProgramChangeRequest> command, CancellationToken cancellationToken = default);
        Task<ProgramModel> HandleAsync(ProgramCommand<ProgramChangeQuestionnaireIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
