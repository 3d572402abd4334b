/*
 * Extends OrchestrationModel with the run's input bounds and its progress state.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Models
{
    public class ReferralBonusOrchestrationModel : OrchestrationModel
    {
        /// <summary>
        /// Required marks Input for data-annotation validation; default! only silences nullable
        /// warnings, so both properties start out null.
        /// </summary>
        [Required]
        public ReferralBonusOrchestrationInputModel Input { get; set; } = default!;
        public ReferralBonusOrchestrationProgressModel Progress { get; set; } = default!;
    }
}
