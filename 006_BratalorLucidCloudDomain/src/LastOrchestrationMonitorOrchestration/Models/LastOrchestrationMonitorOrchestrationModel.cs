using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class LastOrchestrationMonitorOrchestrationModel : OrchestrationModel
{
}
