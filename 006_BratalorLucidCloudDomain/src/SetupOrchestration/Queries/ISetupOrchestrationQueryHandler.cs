using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Queries;

/// <summary>
/// Query entry point for SetupOrchestration records.
/// </summary>
public interface ISetupOrchestrationQueryHandler : IOrchestrationQueryHandler<SetupOrchestrationModel>
{
}
