/*
 * Two-part key for an inventory product: the account id and the product's own Id, each tagged with
 * its collection name, plus an optional ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands
{
    public class InventoryProductIdentifier : AggregateIdentifier
    {
        public InventoryProductIdentifier() { }

        /// <summary>
        /// The bulk create and remove-all paths use this constructor and set no ETag.
        /// </summary>
        public InventoryProductIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public InventoryProductIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("InventoryProducts")]
        public sealed override string Id { get; set; }
    }
}
