using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

/// <summary>
/// A run that recomputes account metric totals.
/// </summary>
public class AccountMetricOrchestrationModel : OrchestrationModel
{
    public AccountMetricOrchestrationCreateInputModel Input { get; set; }

    public AccountMetricOrchestrationBatchResultModel Progress { get; set; }
}
