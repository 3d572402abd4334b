using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a payment plan processor orchestration command can carry.
    /// </summary>
    public interface IPaymentPlanProcessorOrchestrationRequest : IOrchestrationRequest
    {
    }
}
