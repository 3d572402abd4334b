using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates scan count orchestration runs.
    /// </summary>
    public interface IScanCountOrchestrationRepository : IOrchestrationRepository<ScanCountOrchestrationIdentifier, ScanCountOrchestrationModel>
    {
    }
}
