using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Request to change published status.
    /// </summary>
    public class DistributorChangePublishedRequest : IDistributorRequest
    {
        /// <summary>
        /// Published status.
        /// </summary>
        [Required]
        public bool Published { get; set; }
    }
}
