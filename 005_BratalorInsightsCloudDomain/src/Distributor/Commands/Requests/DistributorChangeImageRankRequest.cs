using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for an image for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorChangeImageRankRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the <see cref="DistributorRank"/> you are changing.
        /// </summary>
        [Required]
        [Identifier("Ranks")]
        public string RankId { get; set; }

        /// <summary>
        /// Image belonging to a <see cref="DistributorRank"/>.
        /// </summary>
        public DistributorRankChangeImageRequest Request { get; set; }
    }
}
