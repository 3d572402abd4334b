/*
 * An empty request type whose only role is to route a command to the notification-sending
 * HandleAsync overload.
 */
namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests
{
    using ZettaVision.CloudCore.Domain.Requests;

    public class LastOrchestrationMonitorOrchestrationSendNotificationsRequest : ILastOrchestrationMonitorOrchestrationRequest, IAggregateRequest
    {
    }
}
