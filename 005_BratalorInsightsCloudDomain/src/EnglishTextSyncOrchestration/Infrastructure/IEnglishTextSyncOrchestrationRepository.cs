using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the EnglishTextSyncOrchestration runs.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationRepository : IOrchestrationSequentialRepository<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>
    {
    }
}
