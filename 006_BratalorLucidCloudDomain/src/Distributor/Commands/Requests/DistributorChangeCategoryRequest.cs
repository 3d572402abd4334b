/*
 * Pairs a category id with its change body. The aggregate looks the id up and throws
 * ObjectNotFoundException when no category matches.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangeCategoryRequest : IDistributorRequest
    {
        [Required]
        [Identifier("Categories")]
        public string CategoryId { get; set; }
        public DistributorCategoryChangeRequest Request { get; set; }
    }
}
