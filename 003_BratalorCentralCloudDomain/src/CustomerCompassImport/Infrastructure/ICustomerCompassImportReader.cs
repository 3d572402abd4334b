/*
 * Declares a reader for Compass imports with a single fetch by CustomerCompassImportGetByIdQuery
 * and a paged fetch returning PagedResult; its signatures match ICustomerCompassImportQueryHandler
 * member for member.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Infrastructure;

public interface ICustomerCompassImportReader
{
    Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default);
}
