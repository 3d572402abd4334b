using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;

/// <summary>
/// Recomputes one batch of account metric totals, from ContinuationToken on.
/// </summary>
public class AccountMetricOrchestrationProcessBatchRequest : IAggregateRequest
{
    public AccountMetricOrchestrationCreateInputModel Input { get; set; }

    public string ContinuationToken { get; set; }
}
