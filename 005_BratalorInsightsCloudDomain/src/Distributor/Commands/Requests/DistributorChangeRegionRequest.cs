using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a distributor region.
    /// </summary>
    public class DistributorChangeRegionRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the Region you are changing.
        /// </summary>
        [Required]
        [Identifier("Regions")]
        public string RegionId { get; set; }

        /// <summary>
        /// New values.
        /// </summary>
        [Required]
        public DistributorRegionChangeRequest Request { get; set; }
    }
}
