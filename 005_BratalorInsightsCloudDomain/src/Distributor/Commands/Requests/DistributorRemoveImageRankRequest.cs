using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Remove request for an image for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorRemoveImageRankRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the <see cref="DistributorRank"/> whose image you are removing.
        /// </summary>
        [Required]
        [Identifier("Ranks")]
        public string RankId { get; set; }
    }
}
