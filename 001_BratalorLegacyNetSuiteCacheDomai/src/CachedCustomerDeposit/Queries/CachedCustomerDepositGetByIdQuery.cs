using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Queries
{
    /// <summary>
    /// Looks up one cached customer deposit by id.
    /// </summary>
    public class CachedCustomerDepositGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached customer deposit to retrieve.
        /// </summary>
        [Identifier("CachedCustomerDeposits")]
        public string Id { get; set; }
    }
}
