/*
 * Carries the input of a role sync processing run, the three per-source last checked dates that
 * the handler uses to filter each scan.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands.Requests;

public class RoleSyncOrchestrationProcessRequest : IRoleSyncOrchestrationRequest, IAggregateRequest
{
    [Required]
    public RoleSyncOrchestrationInputModel Input { get; set; } = null!;
}
