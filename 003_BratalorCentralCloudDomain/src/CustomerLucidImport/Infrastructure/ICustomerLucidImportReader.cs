/*
 * Declares a reader for Lucid imports with a single fetch by CustomerLucidImportGetByIdQuery and a
 * paged fetch by CustomerLucidImportGetAllQuery, matching ICustomerLucidImportQueryHandler's
 * signatures.
 */
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Infrastructure;

public interface ICustomerLucidImportReader
{
    Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<CustomerLucidImportModel>> HandleAsync(CustomerLucidImportGetAllQuery query, CancellationToken cancellationToken = default);
}
