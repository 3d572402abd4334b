using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change order for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorChangeOrderRanksRequest : IDistributorRequest
    {
        /// <summary>
        /// IDs of the <see cref="DistributorRank"/>s affected.
        /// </summary>
        [Required]
        public IEnumerable<string> RankIds { get; set; }
    }
}
