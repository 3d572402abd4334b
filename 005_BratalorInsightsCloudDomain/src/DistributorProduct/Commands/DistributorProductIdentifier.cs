/*
 * Locates a distributor product by its distributor's id and its own id, with an optional ETag
 * through the third constructor.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands
{
    /// <summary>
    /// A product of one distributor: Distributors/{DistributorId}/DistributorProducts/{Id}.
    /// </summary>
    public class DistributorProductIdentifier : AggregateIdentifier
    {
        public DistributorProductIdentifier()
        {
        }

        public DistributorProductIdentifier(string distributorId, string id)
        {
            DistributorId = distributorId;
            Id = id;
        }

        public DistributorProductIdentifier(string distributorId, string id, string eTag)
        {
            DistributorId = distributorId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        /// <summary>
        /// Sealed, so types derived from this identifier cannot change how the product id is
        /// mapped; the create and import handlers set it after construction.
        /// </summary>
        [Identifier("DistributorProducts")]
        public sealed override string Id { get; set; }
    }
}
