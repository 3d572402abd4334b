using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change upload image for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorUploadImageRankRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the <see cref="DistributorRank"/> you are changing.
        /// </summary>
        [Required]
        [Identifier("Ranks")]
        public string RankId { get; set; }
        
        /// <summary>
        /// Carries the uploaded image content; nothing here requires it to be present.
        /// </summary>
        public FileStreamModel File { get; set; }
    }
}
