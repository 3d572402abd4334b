/*
 * Results of one processing pass, with one change record for each source. The constructor creates
 * all three records, so the sync methods can increment counters and set dates without checking for
 * null.
 */
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

public class RoleSyncOrchestrationProgressModel
{
    public RoleSyncOrchestrationProgressModel()
    {
        AdministratorChanges = new();
        AccountChanges = new();
        RemoteUserChanges = new();
    }

    public RoleSyncOrchestrationChangeModel AdministratorChanges { get; set; }
    public RoleSyncOrchestrationChangeModel AccountChanges { get; set; }
    public RoleSyncOrchestrationChangeModel RemoteUserChanges { get; set; }
}
