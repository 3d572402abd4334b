using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    /// <summary>
    /// A stored monitor run; Progress holds the alerts it sent.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationModel : OrchestrationModel
    {
        public LastOrchestrationMonitorOrchestrationProgressModel Progress { get; set; }
    }
}
