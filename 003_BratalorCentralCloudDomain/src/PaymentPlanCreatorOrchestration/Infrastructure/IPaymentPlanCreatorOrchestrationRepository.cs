using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates payment plan creator orchestration runs.
    /// </summary>
    public interface IPaymentPlanCreatorOrchestrationRepository : IOrchestrationRepository<PaymentPlanCreatorOrchestrationIdentifier, PaymentPlanCreatorOrchestrationModel>
    {
    }
}
