/*
 * Extends the generic orchestration query handler, typed by the processor orchestration model, and
 * adds a query for the last successful run that returns that same model.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Queries;

public interface IPaymentPlanProcessorOrchestrationQueryHandler : IOrchestrationQueryHandler<PaymentPlanProcessorOrchestrationModel>
{
    Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
