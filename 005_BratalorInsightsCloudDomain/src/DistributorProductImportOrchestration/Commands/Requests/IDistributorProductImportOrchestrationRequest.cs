using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a DistributorProductImportOrchestrationCommand can carry.
    /// </summary>
    public interface IDistributorProductImportOrchestrationRequest : IAggregateRequest
    {
    }
}
