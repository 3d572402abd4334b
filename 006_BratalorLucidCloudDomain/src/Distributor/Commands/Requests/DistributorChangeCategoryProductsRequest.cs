/*
 * Pairs a category id, tagged with the Categories identifier, with its product id list. Both
 * properties are marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangeCategoryProductsRequest : IDistributorRequest
    {
        [Required]
        [Identifier("Categories")]
        public string CategoryId { get; set; }

        [Required]
        public DistributorCategoryChangeProductsRequest Request { get; set; }
    }
}
