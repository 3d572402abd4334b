/*
 * Queries for a distributor product's events. The inner query names the distributor and the
 * product, with optional page parameters and an OrderReversed flag that the constructor sets to
 * false. The outer wrapper marks that inner query as required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries
{
    [Identifier("Events")]
    public class DistributorProductGetAllEventsQuery
    {
        public DistributorProductGetAllEventsQuery()
        {
            this.OrderReversed = false;
        }

        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        [Identifier("DistributorProducts")]
        public string Id { get; set; }

        public ZettaVision.CloudCore.Domain.Models.PageParametersModel PageParameters { get; set; }


        public bool OrderReversed { get; set; }
    }

    public class DistributorProductGetAllEventsWithDetailsQuery
    {
        [Required]
        public DistributorProductGetAllEventsQuery Query { get; set; }
    }
}
