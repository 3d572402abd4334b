/*
 * Stored state of a role sync run: its starting dates, and per-source counts and checkpoints once
 * processing has filled Progress.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

public class RoleSyncOrchestrationModel : OrchestrationModel
{
    [Required]
    public RoleSyncOrchestrationInputModel Input { get; set; } = null!;
    public RoleSyncOrchestrationProgressModel? Progress { get; set; } = null!;
}
