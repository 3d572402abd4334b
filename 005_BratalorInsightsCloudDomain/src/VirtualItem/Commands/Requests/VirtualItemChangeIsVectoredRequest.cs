/*
 * Carries the IsVectored value, which the aggregate assigns directly with no other checks.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeIsVectoredRequest : IVirtualItemRequest
    {
        [Required]
        public bool IsVectored { get; set; }
    }
}
