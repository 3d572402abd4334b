using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    ///     Request for adding a rank with an id from the rankEntity to a distributor.
    /// </summary>
    public class DistributorAddRankForRankEntityRequest : IDistributorRequest
    {
        /// <summary>
        /// The rank identifier.
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// The name.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        [Required]
        public int Order { get; set; }
    }
}
