/*
 * Carries a FileStreamModel in File for a virtual item request.
 */
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemUploadImageRequest : IVirtualItemRequest
    {
        public FileStreamModel File { get; set; }
    }
}
