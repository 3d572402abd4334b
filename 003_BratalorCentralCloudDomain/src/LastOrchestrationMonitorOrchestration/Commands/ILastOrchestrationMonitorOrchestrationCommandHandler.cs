/*
 * Declares the command contract for a monitoring orchestration. There is one HandleAsync overload
 * per request type, each wrapped in LastOrchestrationMonitorOrchestrationCommand, and the compiler
 * picks the overload from that type argument. Create, rewind and terminate return the
 * orchestration model.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;

public interface ILastOrchestrationMonitorOrchestrationCommandHandler
{
    Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// This is the only overload that returns a progress model rather than the orchestration model,
    /// so callers of the send-notifications step get a different result type from the other
    /// overloads.
    /// </summary>
    Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default);
    Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
