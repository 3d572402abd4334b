/*
 * Declares the storage read side for payment plan imports. It has the same two signatures as
 * IPaymentPlanImportQueryHandler: one import by id, and a PagedResult of imports for the get-all
 * query.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using ZettaVision.CloudCore.Domain;


namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Infrastructure;

public interface IPaymentPlanImportReader
{
    Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default);
}
