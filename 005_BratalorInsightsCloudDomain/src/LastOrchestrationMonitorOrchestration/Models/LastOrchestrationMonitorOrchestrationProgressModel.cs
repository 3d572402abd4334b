/*
 * The result of one send step: Notifications holds one entry per alert sent, in sending order.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    public class LastOrchestrationMonitorOrchestrationProgressModel
    {
        public IEnumerable<LastOrchestrationMonitorOrchestrationNotificationModel> Notifications { get; set; }
    }
}
