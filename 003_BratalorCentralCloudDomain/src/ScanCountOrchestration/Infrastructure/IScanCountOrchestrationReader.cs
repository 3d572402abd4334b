using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored scan count orchestration runs.
    /// </summary>
    public interface IScanCountOrchestrationReader : IOrchestrationSequentialReader<ScanCountOrchestrationModel>
    {
    }
}
