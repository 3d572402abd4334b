using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates insights account import orchestration runs.
    /// </summary>
    public interface IInsightsAccountImportOrchestrationRepository : IOrchestrationRepository<InsightsAccountImportOrchestrationIdentifier, InsightsAccountImportOrchestrationModel>
    {
    }
}
