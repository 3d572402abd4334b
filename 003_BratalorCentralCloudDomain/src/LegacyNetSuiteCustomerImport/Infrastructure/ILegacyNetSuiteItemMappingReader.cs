/*
 * Declares a reader for item mappings with two lookups whose names mark them as cache reads. One
 * takes a string item id and returns a single model, and the other returns all mappings.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;

public interface ILegacyNetSuiteItemMappingReader
{
    Task<LegacyNetSuiteItemMappingModel> GetByIdFromCacheAsync(string itemId, CancellationToken cancellationToken = default);
    Task<IEnumerable<LegacyNetSuiteItemMappingModel>> GetAllFromCacheAsync(CancellationToken cancellationToken = default);
}
