// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace ZettaVision.CloudCore.Domain.LastOrchestration.Models;

/// <summary>The newest orchestration of one Type, with how long it has gone unchanged and its thresholds.</summary>
public class LastOrchestrationModel : OrchestrationModel
{
    public string Type { get; set; }

    public TimeSpan? RuntimeSinceLastModified { get; set; }

    public TimeSpan? WarningThreshold { get; set; }

    public TimeSpan? AutoRestartThreshold { get; set; }
}
