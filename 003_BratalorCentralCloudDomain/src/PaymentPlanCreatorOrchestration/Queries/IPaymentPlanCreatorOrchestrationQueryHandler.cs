/*
 * Extends the generic orchestration query handler, typed by the creator orchestration model, with
 * a lookup of the last successful run. The other orchestration query handlers here have the same
 * shape.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Queries;

public interface IPaymentPlanCreatorOrchestrationQueryHandler : IOrchestrationQueryHandler<PaymentPlanCreatorOrchestrationModel>
{
    Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
