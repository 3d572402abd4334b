using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the SetupOrchestration runs.
    /// </summary>
    public interface ISetupOrchestrationRepository : IOrchestrationSequentialRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>
    {
    }
}
