/*
 * Option set at create time; FullScan true leaves every starting date empty.
 */
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

public class RoleSyncOrchestrationCreateInputModel
{
    public RoleSyncOrchestrationCreateInputModel()
    {
        FullScan = false;
    }

    public bool FullScan { get; set; }
}
