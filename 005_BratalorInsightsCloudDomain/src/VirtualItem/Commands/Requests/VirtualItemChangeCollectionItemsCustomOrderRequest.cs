/*
 * Carries a sequence of strings in CollectionItemIds for a virtual item request, with no
 * validation attributes.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeCollectionItemsCustomOrderRequest : IVirtualItemRequest
    {
        public IEnumerable<string> CollectionItemIds { get; set; }
    }
}
