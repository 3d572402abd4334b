using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DistributorProductSyncOrchestrationCommand can carry.
    /// </summary>
    public interface IDistributorProductSyncOrchestrationRequest : IAggregateRequest
    {
    }
}
