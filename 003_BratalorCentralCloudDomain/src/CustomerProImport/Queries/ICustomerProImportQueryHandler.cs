/*
 * Caller-facing Pro import lookups. A by-id query returns a model or null, and a get-all query
 * returns a PagedResult.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;

public interface ICustomerProImportQueryHandler
{
	Task<CustomerProImportModel?> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default);
}
