/*
 * Generic command wrapper that pairs an option identifier, a request and the acting user id, and
 * passes all three to the AggregateCommand base. The constraint restricts T to this option's
 * request types.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands
{
    public class VirtualItemDescriptionSectionOptionCommand<T> : AggregateCommand<VirtualItemDescriptionSectionOptionIdentifier, T>
        where T : IVirtualItemDescriptionSectionOptionRequest
    {
        public VirtualItemDescriptionSectionOptionCommand(VirtualItemDescriptionSectionOptionIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
