using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a payment plan creator orchestration command can carry.
    /// </summary>
    public interface IPaymentPlanCreatorOrchestrationRequest : IOrchestrationRequest
    {
    }
}
