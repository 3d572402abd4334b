using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Queries
{
    /// <summary>
    /// Looks up one cached cash sale by its id together with the id of its customer, each tagged
    /// with its own identifier.
    /// </summary>
    public class CachedCashSaleGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the customer of the cached cash sale.
        /// </summary>
        [Identifier("CachedCustomers")]
        public string CustomerId { get; set; }
        
        /// <summary>
        /// Gets or sets the id of the cached cash sale to retrieve.
        /// </summary>
        [Identifier("CachedCashSales")]
        public string Id { get; set; }
    }
}
