using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Commands
{
    /// <summary>
    /// See <see cref="CachedCashSaleModel"/> for model.
    /// </summary>
    public class CachedCashSaleIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// The empty constructor lets the identifier be bound or deserialized before its members
        /// are set.
        /// </summary>
        public CachedCashSaleIdentifier()
        {
        }

        /// <summary>
        /// Both the customer and cash sale IDs are needed, because the cash sale key is scoped to
        /// its customer.
        /// </summary>
        public CachedCashSaleIdentifier(string customerId, string id)
        {
            CustomerId = customerId;
            Id = id;
        }

        /// <summary>
        /// Adds an ETag so a command can carry the version it expects.
        /// </summary>
        public CachedCashSaleIdentifier(string customerId, string id, string eTag)
        {
            CustomerId = customerId;
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Unique ID of the customer in the CFS, NetSuite.
        /// </summary>
        [IdentifierAttribute("CachedCustomers")]
        public string CustomerId { get; set; }

        /// <summary>
        /// Unique ID of the cash sale in the CFS, NetSuite.
        /// </summary>
        [IdentifierAttribute("CachedCashSales")]
        public sealed override string Id { get; set; }
    }
}
