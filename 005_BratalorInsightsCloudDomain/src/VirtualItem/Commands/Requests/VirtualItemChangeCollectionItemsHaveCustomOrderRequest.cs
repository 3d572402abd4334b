/*
 * Carries the flag that the aggregate copies straight into CollectionItemsHaveCustomOrder.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeCollectionItemsHaveCustomOrderRequest : IVirtualItemRequest
    {
        public bool CollectionItemsHaveCustomOrder { get; set; }
    }
}
