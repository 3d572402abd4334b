/*
 * Carries the image model that the aggregate wraps in a new value object, replacing any current
 * image.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeImageRequest : IVirtualItemRequest
    {
        public MasterAndHtmlImageModel Image { get; set; }
    }
}
