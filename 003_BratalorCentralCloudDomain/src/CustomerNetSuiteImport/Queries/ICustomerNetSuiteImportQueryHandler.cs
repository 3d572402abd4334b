/*
 * Exposes customer import lookups to callers. One overload returns a single model or null for a
 * by-id query, and the other returns a PagedResult for a get-all query.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;

public interface ICustomerNetSuiteImportQueryHandler
{
	Task<CustomerNetSuiteImportModel?> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);
}
