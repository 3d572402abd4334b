using System;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Models
{
    /// <summary>
    /// The newest orchestration of one Type, with how long it has gone unchanged and its thresholds.
    /// </summary>
    public class LastOrchestrationModel : OrchestrationModel
    {
        public string Type { get; set; }

        public TimeSpan? RuntimeSinceLastModified { get; set; }

        public TimeSpan? WarningThreshold { get; set; }

        public TimeSpan? AutoRestartThreshold { get; set; }
    }
}
