/*
 * Holds one flag for creating an orchestration run; Full starts false unless the caller sets it.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models
{
    public class PaymentPlanCreatorOrchestrationCreateInputModel
    {
        public PaymentPlanCreatorOrchestrationCreateInputModel()
        {
            Full = false;
        }

        public bool Full { get; set; }
    }
}
