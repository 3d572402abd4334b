/*
 * Pairs a region id with its change body. The aggregate looks the region up by this id and rejects
 * a body that is both default and archived.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangeRegionRequest : IDistributorRequest
    {
        [Required]
        [Identifier("Regions")]
        public string RegionId { get; set; }
        [Required]
        public DistributorRegionChangeRequest Request { get; set; }
    }
}
