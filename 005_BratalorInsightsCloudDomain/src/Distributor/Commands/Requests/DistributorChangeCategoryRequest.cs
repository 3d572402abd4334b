using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a distributor category.
    /// </summary>
    public class DistributorChangeCategoryRequest : IDistributorRequest
    {
        /// <summary>
        /// ID of the Category you are changing.
        /// </summary>
        [Required]
        [Identifier("Categories")]
        public string CategoryId { get; set; }

        /// <summary>
        /// New values.
        /// </summary>
        public DistributorCategoryChangeRequest Request { get; set; }
    }
}
