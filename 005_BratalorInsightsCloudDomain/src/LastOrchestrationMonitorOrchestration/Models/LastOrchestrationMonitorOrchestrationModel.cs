/*
 * A monitor orchestration run, with an added Progress slot for the list of sent notifications.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    public class LastOrchestrationMonitorOrchestrationModel : OrchestrationModel
    {
        public LastOrchestrationMonitorOrchestrationProgressModel Progress { get; set; }
    }
}
