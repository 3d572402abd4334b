namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests
{
    /// <summary>
    /// One step of the monitor: warns about every orchestration past its warning threshold.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationSendNotificationsRequest : ILastOrchestrationMonitorOrchestrationRequest
    {
    }
}
