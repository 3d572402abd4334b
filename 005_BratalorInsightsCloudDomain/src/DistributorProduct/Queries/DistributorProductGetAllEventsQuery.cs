/*
 * Parameters for listing a distributor product's events: distributor and product IDs tagged with
 * Identifier attributes, page parameters, and an order flag that the constructor sets to false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    [Identifier("Events")]
    public class DistributorProductGetAllEventsQuery
    {
        public DistributorProductGetAllEventsQuery()
        {
            OrderReversed = false;
        }

        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        [Identifier("DistributorProducts")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
