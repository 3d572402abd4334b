using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored payment plan processor orchestration runs.
    /// </summary>
    public interface IPaymentPlanProcessorOrchestrationReader : IOrchestrationSequentialReader<PaymentPlanProcessorOrchestrationModel>
    {
    }
}
