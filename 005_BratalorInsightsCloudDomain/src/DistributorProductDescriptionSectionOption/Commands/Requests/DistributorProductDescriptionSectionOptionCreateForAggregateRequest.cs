/*
 * Built by the create handler from the caller's name and an order one past the highest existing
 * order, or 1 when none exist.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    public class DistributorProductDescriptionSectionOptionCreateForAggregateRequest : IDistributorProductDescriptionSectionOptionRequest
    {
        [Required]
        public string Name { get; set; } 
        
        [Required]
        public int Order { get; set; } 
    }
}
