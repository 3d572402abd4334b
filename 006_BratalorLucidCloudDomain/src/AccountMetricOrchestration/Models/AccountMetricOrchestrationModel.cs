using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class AccountMetricOrchestrationModel : OrchestrationModel
{
}
