/*
 * Drives an email sync orchestration through its lifecycle: create without input, process a step,
 * rewind and terminate. Each step is selected by the request type wrapped in the command.
 */
namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

public interface IAuth0EmailSyncOrchestrationCommandHandler
{
    Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

    /// <summary>
    /// The only overload that returns a process result model instead of the orchestration model
    /// itself.
    /// </summary>
    Task<Auth0EmailSyncOrchestrationProcessResultModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<Auth0EmailSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);

    Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

    Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
