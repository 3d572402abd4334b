using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Queries
{
    /// <summary>
    /// The common orchestration queries over setup runs.
    /// </summary>
    public interface ISetupOrchestrationQueryHandler : IOrchestrationQueryHandler<SetupOrchestrationModel>
    {
    }
}
