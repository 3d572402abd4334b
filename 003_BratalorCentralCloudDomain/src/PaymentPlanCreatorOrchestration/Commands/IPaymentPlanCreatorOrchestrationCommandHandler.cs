/*
 * Declares commands for the payment plan creator orchestration. Creation takes an input model
 * wrapped in OrchestrationCreateRequest, while rewind and terminate use the shared orchestration
 * requests; all three return the orchestration model.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;

public interface IPaymentPlanCreatorOrchestrationCommandHandler
{
    Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanCreatorOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// The process step returns a process result model rather than the orchestration model, so its
    /// result type differs from the lifecycle commands around it.
    /// </summary>
    Task<PaymentPlanCreatorOrchestrationProcessResultModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<PaymentPlanCreatorOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
