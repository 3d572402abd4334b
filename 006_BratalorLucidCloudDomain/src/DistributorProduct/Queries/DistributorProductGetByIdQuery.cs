/*
 * Two lookups of one distributor product by distributor id and product id, each with an optional
 * language. The two classes carry identical fields, and neither marks any field as required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetByIdQuery
    {
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        [Identifier("DistributorProducts")]
        public string Id {  get; set; }

        public string Language { get; set; }
    }

    public class DistributorProductGetByIdWithDetailsQuery
    {
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        [Identifier("DistributorProducts")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
