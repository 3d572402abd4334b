using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedContact.Queries
{
    /// <summary>
    /// Looks up one cached contact by id.
    /// </summary>
    public class CachedContactGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached contact to retrieve.
        /// </summary>
        [Identifier("CachedContacts")]
        public string Id { get; set; }
    }
}
