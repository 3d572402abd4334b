using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the DistributorProductImportOrchestration runs.
    /// </summary>
    public interface IDistributorProductImportOrchestrationRepository : IOrchestrationSequentialRepository<DistributorProductImportOrchestrationIdentifier, DistributorProductImportOrchestrationModel>
    {
    }
}
