using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the SetupOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface ISetupOrchestrationReader : IOrchestrationSequentialReader<SetupOrchestrationModel>
    {
    }
}
