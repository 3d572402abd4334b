/*
 * Storage-facing read contract for Pro import records, matching the Pro import query handler's
 * overloads. A by-id query returns a model or null, and a get-all query returns a paged result.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;

public interface ICustomerProImportReader
{
	Task<CustomerProImportModel?> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default);
}
