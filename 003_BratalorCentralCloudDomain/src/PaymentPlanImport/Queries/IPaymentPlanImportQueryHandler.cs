/*
 * Declares payment plan import queries by id and for all imports. Both signatures match
 * IPaymentPlanImportReader, returning one model or a PagedResult.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;

public interface IPaymentPlanImportQueryHandler
{
    Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default);
}
