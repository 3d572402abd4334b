using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Create request for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorCreateRankRequest : IDistributorRequest
    {
        /// <summary>
        /// Name of the distributor rank.
        /// </summary>
        [Required]
        public string Name { get; set; }
        
        /// <summary>
        /// Order number of the rank when displayed in a group.
        /// </summary>
        public int? Order { get; set; }
    }
}
