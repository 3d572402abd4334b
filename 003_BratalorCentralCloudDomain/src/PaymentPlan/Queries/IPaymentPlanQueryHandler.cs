/*
 * Declares payment plan reads. The by-id query returns the plan model, the by-id-with-details
 * query returns a richer model, and the get-all query returns a PagedResult of plain plan models.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;

public interface IPaymentPlanQueryHandler
{
    Task<PaymentPlanModel> HandleAsync(PaymentPlanGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PaymentPlanWithDetailsModel> HandleAsync(PaymentPlanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentPlanModel>> HandleAsync(PaymentPlanGetAllQuery query, CancellationToken cancellationToken = default);
}
