using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    /// <summary>
    /// Both ids carry Required, so validation rejects a query that lacks either one.
    /// </summary>
    public class DistributorProductGetContraindicationQuestionResultsQuery
    {
        /// <summary>
        /// Identifies the distributor that contains the requested item.
        /// This parameter only works if the ID is NOT specified in the URL.
        /// </summary>
        [Required]
        public string DistributorId { get; set; }

        /// <summary>
        /// The ID of the request distributor product.
        /// </summary>
        [Required]
        public string Id { get; set; }
    }
}
