/*
 * Declares queries for legacy customer import records. The id and get-all overloads have the same
 * signatures as ILegacyNetSuiteCustomerImportReader.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries;

public interface ILegacyNetSuiteCustomerImportQueryHandler
{
    Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a primary contact model, not an import model, and its query type name marks it as a
    /// cache read.
    /// </summary>
    Task<LegacyNetSuiteCustomerPrimaryContactModel> HandleAsync(LegacyNetSuiteCustomerImportGetIdByPrimaryContactFromCacheQuery query, CancellationToken cancellationToken = default);
}
