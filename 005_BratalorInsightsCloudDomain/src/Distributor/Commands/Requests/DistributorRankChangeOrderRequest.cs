using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Order change of a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorRankChangeOrderRequest : IDistributorRequest
    {
        /// <summary>
        /// Required has no effect on a non-nullable int, so an omitted order binds to 0.
        /// </summary>
        [Required]
        public int Order { get; set; }
    }
}
