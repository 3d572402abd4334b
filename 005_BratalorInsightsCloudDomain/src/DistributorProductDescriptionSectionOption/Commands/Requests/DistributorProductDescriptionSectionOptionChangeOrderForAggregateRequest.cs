/*
 * Carries the single new position that the reorder handler assigns to one option, applied through
 * the aggregate's order Apply overload.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    public class DistributorProductDescriptionSectionOptionChangeOrderForAggregateRequest : IDistributorProductDescriptionSectionOptionRequest
    {
        [Required] 
        public int Order { get; set; } 
    }
}
