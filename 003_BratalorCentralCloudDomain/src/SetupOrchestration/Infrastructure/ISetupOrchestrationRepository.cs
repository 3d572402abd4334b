using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates setup orchestration runs.
    /// </summary>
    public interface ISetupOrchestrationRepository : IOrchestrationRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>
    {
    }
}
