/*
 * Pairs a virtual item identifier with a request typed by IVirtualItemRequest and hands both to
 * the generic aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands
{
    public class VirtualItemCommand<T> : AggregateCommand<VirtualItemIdentifier, T> where T : IVirtualItemRequest
    {
        /// <summary>
        /// userId defaults to null and is passed to the base unchanged.
        /// </summary>
        public VirtualItemCommand(VirtualItemIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
