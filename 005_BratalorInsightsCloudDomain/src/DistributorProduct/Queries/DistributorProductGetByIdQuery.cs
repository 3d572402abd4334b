using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetByIdQuery
    {
        /// <summary>
        /// Identifies the distributor that contains the requested item. 
        /// Only acceptable if the distributor ID is not specified in the request URL.
        /// </summary>
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        /// <summary>
        /// The ID of the affiliate product.
        /// </summary>
        [Identifier("DistributorProducts")]
        public string Id { get; set; }

        /// <summary>
        /// Language carries no Identifier attribute, unlike DistributorId and Id above, and is not
        /// Required.
        /// </summary>
        public string Language { get; set; }

    }
}
