using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the DistributorProductImportOrchestration runs.
    /// </summary>
    public interface IDistributorProductImportOrchestrationQueryHandler : IOrchestrationQueryHandler<DistributorProductImportOrchestrationModel>
    {
    }
}
