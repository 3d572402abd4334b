using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Queries
{
    /// <summary>
    /// Looks up one cached opportunity by id.
    /// </summary>
    public class CachedOpportunityGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached opportunity to retrieve.
        /// </summary>
        [Identifier("CachedOpportunities")]
        public string Id { get; set; }
    }
}
