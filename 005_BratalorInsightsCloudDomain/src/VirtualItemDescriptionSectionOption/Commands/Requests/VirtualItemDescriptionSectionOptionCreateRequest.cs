/*
 * Caller-facing create request carrying only a name. The command handler assigns the id and order,
 * not the caller.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    public class VirtualItemDescriptionSectionOptionCreateRequest : IVirtualItemDescriptionSectionOptionRequest, IAggregateRequest
    {
        [Required]
        public string Name
        {
            get; set;
        }
    }
}
