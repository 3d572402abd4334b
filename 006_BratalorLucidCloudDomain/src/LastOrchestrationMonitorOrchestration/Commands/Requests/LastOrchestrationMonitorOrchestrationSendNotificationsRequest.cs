using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;

/// <summary>
/// Sends one message naming every background job past its warning time.
/// </summary>
public class LastOrchestrationMonitorOrchestrationSendNotificationsRequest : IAggregateRequest
{
}
