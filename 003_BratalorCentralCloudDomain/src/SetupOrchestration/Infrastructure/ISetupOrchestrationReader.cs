using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored setup orchestration runs.
    /// </summary>
    public interface ISetupOrchestrationReader : IOrchestrationSequentialReader<SetupOrchestrationModel>
    {
    }
}
