using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the DistributorProductSyncOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IDistributorProductSyncOrchestrationReader : IOrchestrationSequentialReader<DistributorProductSyncOrchestrationModel>
    {
    }
}
