/*
 * Collects one batch's outcome: the counts start at zero and HasMore starts true, so a batch cut
 * off by the time limit needs no change to HasMore.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using System.ComponentModel.DataAnnotations;

public class SalesforcePartnerSyncOrchestrationProcessResultModel
{
    public SalesforcePartnerSyncOrchestrationProcessResultModel()
    {
        Updated = 0;
        Skipped = 0;
        HasMore = true;
    }

    [Required]
    public int Skipped { get; set; }

    [Required]
    public int Updated { get; set; }

    public string LastProcessPartnerId { get; set; }

    public bool HasMore { get; set; }
}
