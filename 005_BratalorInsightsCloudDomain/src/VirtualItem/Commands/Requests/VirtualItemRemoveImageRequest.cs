/*
 * Carries no data. Applying it sets the item's Image to null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemRemoveImageRequest : IVirtualItemRequest
    {
    }
}
