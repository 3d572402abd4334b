/*
 * Carries a sequence of strings in VectorItemIds for a virtual item request, with no validation
 * attributes.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeVectorItemsRequest : IVirtualItemRequest
    {
        public IEnumerable<string> VectorItemIds { get; set; }
    }
}
