/*
 * Declares the commands for an Auth0 email sync orchestration, with one HandleAsync overload per
 * request type inside Auth0EmailSyncOrchestrationCommand. Creation takes
 * OrchestrationCreateWithoutInputRequest, so the caller supplies no input model. The article tag
 * count orchestration's create request does take one. Process returns a process result model,
 * while rewind and terminate return the orchestration model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public interface IAuth0EmailSyncOrchestrationCommandHandler
    {
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
        Task<Auth0EmailSyncOrchestrationProcessResultModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<Auth0EmailSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
