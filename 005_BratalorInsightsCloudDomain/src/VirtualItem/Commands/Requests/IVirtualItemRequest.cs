using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a VirtualItemCommand can carry.
    /// </summary>
    public interface IVirtualItemRequest : IAggregateRequest
    {
    }
}
