/*
 * Declares the storage read side for legacy customer import records. A lookup by id returns one
 * model, and the get-all query returns its models wrapped in a PagedResult.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;
using ZettaVision.CloudCore.Domain;


namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;

public interface ILegacyNetSuiteCustomerImportReader
{
    Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default);
}
