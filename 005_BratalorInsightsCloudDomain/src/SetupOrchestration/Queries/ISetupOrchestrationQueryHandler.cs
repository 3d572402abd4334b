using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the SetupOrchestration runs.
    /// </summary>
    public interface ISetupOrchestrationQueryHandler : IOrchestrationQueryHandler<SetupOrchestrationModel>
    {
    }
}
