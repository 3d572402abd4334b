/*
 * Declares commands for the payment plan processor orchestration, with one HandleAsync overload
 * per request type wrapped in PaymentPlanProcessorOrchestrationCommand. It offers two creation
 * paths, with and without an input model, plus a process step and the shared rewind and terminate
 * requests.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands;

public interface IPaymentPlanProcessorOrchestrationCommandHandler
{
    Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanProcessorOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Creates the orchestration without an input model. Both create overloads return the same
    /// orchestration model.
    /// </summary>
    Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// The process step returns a process result model, not the orchestration model that the
    /// lifecycle overloads return.
    /// </summary>
    Task<PaymentPlanProcessorOrchestrationProcessResultModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<PaymentPlanProcessorOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
