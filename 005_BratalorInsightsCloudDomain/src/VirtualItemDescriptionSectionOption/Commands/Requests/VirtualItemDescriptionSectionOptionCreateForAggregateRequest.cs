/*
 * Request the handler builds to construct a new aggregate. It pairs the caller's name with the
 * next order value, which the handler computes itself.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    public class VirtualItemDescriptionSectionOptionCreateForAggregateRequest : IVirtualItemDescriptionSectionOptionRequest, IAggregateRequest
    {
        [Required]
        public string Name
        {
            get; set;
        }

        [Required]
        public int Order
        {
            get; set;
        }
    }
}
