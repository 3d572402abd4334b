/*
 * Internal request that sets one option's position. The command handler builds it during create
 * and reorder, and the aggregate's Apply consumes it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    public class VirtualItemDescriptionSectionOptionChangeOrderForAggregateRequest : IVirtualItemDescriptionSectionOptionRequest, IAggregateRequest
    {
        [Required]
        public int Order
        {
            get; set;
        }
    }
}
