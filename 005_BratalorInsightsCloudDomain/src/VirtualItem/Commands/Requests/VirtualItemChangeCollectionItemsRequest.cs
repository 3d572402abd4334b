/*
 * Carries a sequence of strings in CollectionItemsIds for a virtual item request, with no
 * validation attributes.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeCollectionItemsRequest : IVirtualItemRequest
    {
        public IEnumerable<string> CollectionItemsIds { get; set; }
    }
}
