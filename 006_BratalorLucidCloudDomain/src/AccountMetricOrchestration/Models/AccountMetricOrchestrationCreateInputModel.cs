namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

/// <summary>
/// What a run recomputes: the totals marked stale, or with IncludeClean every total.
/// </summary>
public class AccountMetricOrchestrationCreateInputModel
{
    public bool IncludeClean { get; set; }
}
