/*
 * Declares payment plan commands as HandleAsync overloads, each chosen by the request type inside
 * PaymentPlanCommand. Cancel, payment profile change, plan change, process and reactivate each
 * return a PaymentPlanModel.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;

public interface IPaymentPlanCommandHandler
{
    Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanCancelRequest> command, CancellationToken cancellationToken = default);
    
    Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangePaymentProfileRequest> command, CancellationToken cancellationToken = default);
    
    Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangeRequest> command, CancellationToken cancellationToken = default);
    Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanProcessRequest> command, CancellationToken cancellationToken = default);
    
    Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanReactivateRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// This is the only overload with no model in its result. Callers that update the calculated
    /// status get no plan back and must query for it separately if they need it.
    /// </summary>
    Task HandleAsync(PaymentPlanCommand<PaymentPlanUpdateMetadataCalculatedStatusRequest> command, CancellationToken cancellationToken = default);
}
