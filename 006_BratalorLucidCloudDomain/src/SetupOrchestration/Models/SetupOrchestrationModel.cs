/*
 * Extends the orchestration model with the required setup input of the run.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

public class SetupOrchestrationModel : OrchestrationModel
{
    [Required]
    public SetupOrchestrationInputModel Input { get; set; }
}
