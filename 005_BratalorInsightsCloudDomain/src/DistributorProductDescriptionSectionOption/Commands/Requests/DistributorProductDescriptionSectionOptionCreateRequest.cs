/*
 * Only the name comes from the caller; the create handler assigns both the id and the order.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    public class DistributorProductDescriptionSectionOptionCreateRequest : IDistributorProductDescriptionSectionOptionRequest
    {
        [Required]
        public string Name { get; set; }
    }
}
