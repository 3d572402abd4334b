/*
 * Orchestration model that adds a required Input and an optional Progress to the base
 * orchestration model; Progress stays null until something assigns it, and the constructor adds
 * nothing beyond the base.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models
{
    public class PaymentPlanCreatorOrchestrationModel : OrchestrationModel
    {
        [Required]
        public PaymentPlanCreatorOrchestrationInputModel Input { get; set; }

        public PaymentPlanCreatorOrchestrationProgressModel Progress { get; set; }

        public PaymentPlanCreatorOrchestrationModel()
            : base()
        {
            // Nothing
        }
    }
}
