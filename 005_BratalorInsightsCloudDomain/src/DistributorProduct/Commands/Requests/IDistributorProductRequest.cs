using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DistributorProductCommand can carry.
    /// </summary>
    public interface IDistributorProductRequest : IAggregateRequest
    {
    }
}
