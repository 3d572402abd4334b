/*
 * Request listing option ids in the wanted leading order. Options not listed keep their relative
 * order after them.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    public class VirtualItemDescriptionSectionOptionChangeOrderRequest : IVirtualItemDescriptionSectionOptionRequest, IAggregateRequest
    {
        public IEnumerable<string> Ids
        {
            get; set;
        }
    }
}
