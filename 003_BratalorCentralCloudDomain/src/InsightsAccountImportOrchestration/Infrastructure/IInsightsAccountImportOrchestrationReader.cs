using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored insights account import orchestration runs.
    /// </summary>
    public interface IInsightsAccountImportOrchestrationReader : IOrchestrationSequentialReader<InsightsAccountImportOrchestrationModel>
    {
    }
}
