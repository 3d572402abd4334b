/*
 * Declares payment profile reads: one profile by id, a PagedResult for get-all, and a second
 * get-all that pages the richer with-details model. Callers choose among them by the query type
 * they pass.
 */
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;

public interface IPaymentProfileQueryHandler
{
    Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentProfileWithDetailsModel>> HandleAsync(PaymentProfileGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
}
