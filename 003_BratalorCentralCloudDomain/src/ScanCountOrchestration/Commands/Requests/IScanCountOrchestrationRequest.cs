using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a scan count orchestration command can carry.
    /// </summary>
    public interface IScanCountOrchestrationRequest : IOrchestrationRequest
    {
    }
}
