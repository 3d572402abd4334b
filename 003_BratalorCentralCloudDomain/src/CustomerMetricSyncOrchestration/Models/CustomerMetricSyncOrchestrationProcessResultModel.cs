/*
 * Accumulates the outcome of one processing pass: the update, skip and total counters start at
 * zero, and the optional last-modified checkpoint, continuation token and unfinished ids let a
 * later pass resume.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

public class CustomerMetricSyncOrchestrationProcessResultModel
{
    public CustomerMetricSyncOrchestrationProcessResultModel()
    {
        Updated = 0;
        Skipped = 0;
        Total = 0;
        FinishedCheckingForCustomerIdsNotFoundInSalesforce = false;
    }

    [Required]
    public int Updated { get; set; }

    [Required]
    public int Skipped { get; set; }
    
    [Required]
    public int Total { get; set; }

    public DateTime? LastCheckedLastModifiedDate { get; set; }

    public string? ContinuationToken { get; set; }

    public IEnumerable<string>? UnfinishedCustomerMetricIds { get; set; }

    public bool HasCustomerIdsNotFoundInSalesforce { get; set; }

    public bool FinishedCheckingForCustomerIdsNotFoundInSalesforce { get; set; }

    /// <summary>
    /// Settable only within this assembly, unlike the other members, and left at its default of
    /// zero because the constructor does not set it.
    /// </summary>
    public int CustomerIdsNotFoundInSalesforceCheckedCount { get; internal set; }
}
