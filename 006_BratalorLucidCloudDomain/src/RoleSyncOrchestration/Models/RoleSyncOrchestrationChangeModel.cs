/*
 * Tracks one source's counts of updated and skipped users and the date of the last item the sync
 * examined.
 */
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

public class RoleSyncOrchestrationChangeModel
{
    public RoleSyncOrchestrationChangeModel()
    {
        Updated = 0;
        Skipped = 0;
    }

    public int Updated { get; set; }
    public int Skipped { get; set; }
    public DateTime? LastCheckedDate { get; set; }
}
