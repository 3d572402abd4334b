using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    /// <summary>
    /// A warning sent about one orchestration that has not moved for longer than its threshold.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationNotificationModel
    {
        public LastOrchestrationModel LastOrchestration { get; set; }

        public string Message { get; set; }
    }
}
