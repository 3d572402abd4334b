using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the EnglishTextSyncOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationReader : IOrchestrationSequentialReader<EnglishTextSyncOrchestrationModel>
    {
    }
}
