namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

/// <summary>
/// What one batch did, and where the next one starts.
/// </summary>
public class AccountMetricOrchestrationBatchResultModel
{
    public int Updated { get; set; }

    public string ContinuationToken { get; set; }

    public bool HasMore { get; set; }
}
