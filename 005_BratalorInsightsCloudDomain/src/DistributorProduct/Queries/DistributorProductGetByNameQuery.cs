using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    /// <summary>
    /// Only Name is Required. DistributorId may be omitted when it is given in the request URL.
    /// </summary>
    public class DistributorProductGetByNameQuery
    {
        /// <summary>
        /// Identifies the distributor that contains the requested item. 
        /// Only acceptable if the distributor ID is not specified in the request URL.
        /// </summary>
        [Identifier("Distributors")]
        public string DistributorId { get; set; }

        /// <summary>
        /// The name of the distributor product.
        /// </summary>
        [Required]
        public string Name { get; set; }
    }
}
