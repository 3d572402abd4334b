using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a InventoryProductCommand can carry.
    /// </summary>
    public interface IInventoryProductRequest : IAggregateRequest
    {
    }
}
