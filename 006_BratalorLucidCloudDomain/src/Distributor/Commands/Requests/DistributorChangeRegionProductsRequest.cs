/*
 * Pairs a region id, tagged with the Regions identifier, with its product id list. Both properties
 * are marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangeRegionProductsRequest : IDistributorRequest
    {
        [Required]
        [Identifier("Regions")]
        public string RegionId { get; set; }

        [Required]
        public DistributorRegionChangeProductsRequest Request { get; set; }
    }
}
