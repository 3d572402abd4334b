/*
 * Declares the command side for a virtual item import orchestration, dispatched by the request
 * type inside the command. Create takes a generic orchestration create request that carries a
 * VirtualItemImportOrchestrationCreateInputModel. Rewind and terminate reuse the shared
 * orchestration requests and return the orchestration model.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands;

public interface IVirtualItemImportOrchestrationCommandHandler
{
    Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationCreateRequest<VirtualItemImportOrchestrationCreateInputModel>> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Only this overload returns a progress model rather than the orchestration model.
    /// </summary>
    Task<VirtualItemImportOrchestrationProgressModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<VirtualItemImportOrchestrationProcessImportRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default);

    Task<VirtualItemImportOrchestrationModel> HandleAsync(
        VirtualItemImportOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default);
}
