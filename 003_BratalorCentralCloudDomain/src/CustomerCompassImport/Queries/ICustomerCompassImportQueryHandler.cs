/*
 * Exposes Compass import queries with the same two signatures as ICustomerCompassImportReader,
 * using the same query types from this namespace.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;

public interface ICustomerCompassImportQueryHandler
{
    Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default);
}
