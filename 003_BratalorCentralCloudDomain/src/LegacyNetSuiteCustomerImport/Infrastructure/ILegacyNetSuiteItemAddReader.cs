/*
 * Declares a reader that returns all import add models in one call. It takes only a cancellation
 * token, so it offers no filtering.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;

public interface ILegacyNetSuiteItemAddReader
{
    Task<IEnumerable<LegacyNetSuiteCustomerImportAddModel>> GetAllAsync(CancellationToken cancellationToken = default);
}
