using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates payment plan processor orchestration runs.
    /// </summary>
    public interface IPaymentPlanProcessorOrchestrationRepository : IOrchestrationRepository<PaymentPlanProcessorOrchestrationIdentifier, PaymentPlanProcessorOrchestrationModel>
    {
    }
}
