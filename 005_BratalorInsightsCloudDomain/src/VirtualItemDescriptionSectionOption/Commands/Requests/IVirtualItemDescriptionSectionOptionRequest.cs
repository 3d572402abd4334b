using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a VirtualItemDescriptionSectionOptionCommand can carry.
    /// </summary>
    public interface IVirtualItemDescriptionSectionOptionRequest : IAggregateRequest
    {
    }
}
