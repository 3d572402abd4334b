using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the DistributorProductImportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IDistributorProductImportOrchestrationReader : IOrchestrationSequentialReader<DistributorProductImportOrchestrationModel>
    {
    }
}
