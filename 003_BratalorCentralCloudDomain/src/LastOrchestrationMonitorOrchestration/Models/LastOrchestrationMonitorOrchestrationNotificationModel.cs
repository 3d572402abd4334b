using ZettaVision.CloudCore.Domain.LastOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    /// <summary>
    /// One alert: the orchestration past its warning threshold and the message sent about it.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationNotificationModel
    {
        public LastOrchestrationModel LastOrchestration { get; set; }

        public string Message { get; set; }
    }
}
