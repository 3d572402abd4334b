using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a insights account import orchestration command can carry.
    /// </summary>
    public interface IInsightsAccountImportOrchestrationRequest : IOrchestrationRequest
    {
    }
}
