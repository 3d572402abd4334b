/*
 * Adds a required setup input to the shared orchestration model for setup orchestration runs.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Models
{
    public class SetupOrchestrationModel : OrchestrationModel
    {
        [Required]
        public SetupOrchestrationInputModel Input { get; set; }
    }
}
