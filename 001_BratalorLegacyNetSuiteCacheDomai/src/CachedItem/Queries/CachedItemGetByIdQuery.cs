using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedItem.Queries
{
    /// <summary>
    /// Looks up one cached item by id.
    /// </summary>
    public class CachedItemGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached item to retrieve.
        /// </summary>
        [Identifier("CachedItems")]
        public string Id { get; set; }
    }
}
