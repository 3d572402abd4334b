/*
 * Carries the full replacement list of collection ids. A null or empty list clears the item's
 * collections.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeCollectionIdsRequest : IVirtualItemRequest
    {
        public IEnumerable<string> CollectionIds { get; set; }
    }
}
