/*
 * Storage-facing read contract for customer import records. It has the same two overloads and
 * query types as the customer import query handler: a by-id query that returns a model or null,
 * and a get-all query that returns a PagedResult.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Infrastructure;

public interface ICustomerNetSuiteImportReader
{
	Task<CustomerNetSuiteImportModel?> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);
}
