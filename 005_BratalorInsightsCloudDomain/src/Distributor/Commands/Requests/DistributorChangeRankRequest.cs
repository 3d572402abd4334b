using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    ///     Change request for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorChangeRankRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the <see cref="DistributorRank"/> you are changing.
        /// </summary>
        [Required]
        [Identifier("Ranks")]
        public string RankId { get; set; }

        /// <summary>
        /// New values.
        /// </summary>
        public DistributorRankChangeRequest Request { get; set; }
    }
}
