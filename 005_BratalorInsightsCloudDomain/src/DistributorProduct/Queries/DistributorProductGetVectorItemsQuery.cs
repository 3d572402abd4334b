using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    /// <summary>
    /// Both ids are Required; together they identify one distributor product.
    /// </summary>
    public class DistributorProductGetVectorItemsQuery
    {
        /// <summary>
        /// Identifies the distributor that contains the requested affiliate product.
        /// </summary>
        [Required]
        public string DistributorId { get; set; }

        /// <summary>
        /// The Id of the distributor product.
        /// </summary>
        [Required]
        public string Id { get; set; }

    }
}
