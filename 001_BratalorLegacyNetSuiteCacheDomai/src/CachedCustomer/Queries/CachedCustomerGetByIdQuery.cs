using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries
{
    /// <summary>
    /// Looks up one cached customer by id.
    /// </summary>
    public class CachedCustomerGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached customer to retrieve.
        /// </summary>
        [Identifier("CachedCustomers")]
        public string Id { get; set; }
    }
}
