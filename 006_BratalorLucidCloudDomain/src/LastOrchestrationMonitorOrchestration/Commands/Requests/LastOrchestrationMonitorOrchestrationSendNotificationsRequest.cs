using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class LastOrchestrationMonitorOrchestrationSendNotificationsRequest : IAggregateRequest
{
}
