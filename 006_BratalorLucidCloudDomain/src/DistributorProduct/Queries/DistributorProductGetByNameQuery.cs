/*
 * Looks up a distributor product by name within a distributor. Only Name is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetByNameQuery
    {
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
