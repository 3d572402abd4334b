/*
 * Per-source starting dates for a run; each is null when no earlier run supplied one or a full
 * scan was requested.
 */
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

public class RoleSyncOrchestrationInputModel
{
    public DateTime? AdministratorLastCheckedDate { get; set; }
    public DateTime? AccountLastCheckedDate { get; set; }
    public DateTime? RemoteUserLastCheckedDate { get; set; }
}
