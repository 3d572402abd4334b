/*
 * Declares the program run command handler: nine HandleAsync overloads chosen by the request type
 * inside ProgramRunCommand, plus a separately named ValidateHasStartedAsync. The overloads that
 * return a value give back a ProgramRunModel, a report-token model or a create-client response.
 * Resend-invite, share-with-client, share-report-link and mark-completed return only a Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands
{
    public interface IProgramRunCommandHandler
    {
        Task<ProgramRunModel> HandleAsync(ProgramRunCommand<ProgramRunCreateRequest> command, CancellationToken cancellationToken = default);
        
        Task<ProgramRunModel> HandleAsync(ProgramRunCommand<ProgramRunStartRemoteRequest> command, CancellationToken cancellationToken = default);

        Task<ProgramRunModel> HandleAsync(ProgramRunCommand<ProgramRunChangeArchivedRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(ProgramRunCommand<ProgramRunResendInviteRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes a bare ProgramRunIdentifier rather than a command and returns only a Task. A
        /// caller can therefore learn of a failed check only from a faulted Task.
        /// </summary>
        Task ValidateHasStartedAsync(ProgramRunIdentifier identifier, CancellationToken cancellationToken = default);

        Task HandleAsync(ProgramRunCommand<ProgramRunShareWithClientRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(ProgramRunCommand<ProgramRunShareReportLinkRequest> command, CancellationToken cancellationToken = default);

        Task<ProgramRunReportTokenModel> HandleAsync(ProgramRunCommand<ProgramRunDecryptReportTokenRequest> command, CancellationToken cancellationToken = default);

        Task HandleAsync(ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest> command, CancellationToken cancellationToken = default);

        Task<ProgramRunCreateClientResponseModel> HandleAsync(ProgramRunCommand<ProgramRunCreateClientRequest> command, CancellationToken cancellationToken = default);
    }
}
