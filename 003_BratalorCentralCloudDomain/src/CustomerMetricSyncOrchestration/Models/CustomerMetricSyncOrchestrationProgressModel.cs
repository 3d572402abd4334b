/*
 * Reports run progress as counters starting at zero, the last checked last-modified date and a
 * flag for customer ids not found in Salesforce; it carries no continuation token or id list.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

public class CustomerMetricSyncOrchestrationProgressModel
{
    public CustomerMetricSyncOrchestrationProgressModel()
    {
        Updated = 0;
        Skipped = 0;
        Total = 0;
        HasCustomerIdsNotFoundInSalesforce = false;
    }

    [Required]
    public int Updated { get; set; }

    [Required]
    public int Skipped { get; set; }

    [Required]
    public int Total { get; set; }

    public DateTime? LastCheckedLastModifiedDate { get; set; }

    public bool HasCustomerIdsNotFoundInSalesforce { get; set; }
}
