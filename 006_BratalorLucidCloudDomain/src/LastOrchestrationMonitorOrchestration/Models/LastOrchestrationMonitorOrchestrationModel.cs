using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

/// <summary>
/// A run that reports background jobs past their warning time.
/// </summary>
public class LastOrchestrationMonitorOrchestrationModel : OrchestrationModel
{
    public LastOrchestrationMonitorOrchestrationProgressModel Progress { get; set; }
}
