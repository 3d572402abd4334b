using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the DistributorProductSyncOrchestration runs.
    /// </summary>
    public interface IDistributorProductSyncOrchestrationRepository : IOrchestrationSequentialRepository<DistributorProductSyncOrchestrationIdentifier, DistributorProductSyncOrchestrationModel>
    {
    }
}
