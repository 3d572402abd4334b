/*
 * Holds skipped and updated counts for an orchestration's progress, both starting at zero and
 * marked required.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using System.ComponentModel.DataAnnotations;

public class SalesforcePartnerSyncOrchestrationProgressModel
{
    public SalesforcePartnerSyncOrchestrationProgressModel()
    {
        Skipped = 0;
        Updated = 0;
    }

    [Required]
    public int Skipped { get; set; }

    [Required]
    public int Updated { get; set; }
}
