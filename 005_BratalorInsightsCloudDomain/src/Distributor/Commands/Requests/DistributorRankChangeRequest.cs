using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorRankChangeRequest : IDistributorRequest
    {
        /// <summary>
        /// Name, archived status and order are all replaced together, so each must be resent even
        /// if unchanged.
        /// </summary>
        [Required]
        public string Name { get; set; }
        
        /// <summary>
        /// Archived status
        /// </summary>
        [Required]
        public bool Archived { get; set; }

        /// <summary>
        /// Order.
        /// </summary>
        [Required]
        public int Order { get; set; }
    }
}
