using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored payment plan creator orchestration runs.
    /// </summary>
    public interface IPaymentPlanCreatorOrchestrationReader : IOrchestrationSequentialReader<PaymentPlanCreatorOrchestrationModel>
    {
    }
}
