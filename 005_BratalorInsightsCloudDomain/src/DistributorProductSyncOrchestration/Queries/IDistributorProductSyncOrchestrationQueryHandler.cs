using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the DistributorProductSyncOrchestration runs.
    /// </summary>
    public interface IDistributorProductSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<DistributorProductSyncOrchestrationModel>
    {
    }
}
