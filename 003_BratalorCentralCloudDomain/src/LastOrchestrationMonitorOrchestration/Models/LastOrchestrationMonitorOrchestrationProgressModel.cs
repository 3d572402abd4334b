using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models
{
    /// <summary>
    /// The alerts one run sent.
    /// </summary>
    public class LastOrchestrationMonitorOrchestrationProgressModel
    {
        public IEnumerable<LastOrchestrationMonitorOrchestrationNotificationModel> Notifications { get; set; }
    }
}
