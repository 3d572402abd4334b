/*
 * Exposes Lucid import queries with the same two signatures as ICustomerLucidImportReader, using
 * the same query types.
 */
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;

public interface ICustomerLucidImportQueryHandler
{
    Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerLucidImportModel>> HandleAsync(CustomerLucidImportGetAllQuery query, CancellationToken cancellationToken = default);
}
