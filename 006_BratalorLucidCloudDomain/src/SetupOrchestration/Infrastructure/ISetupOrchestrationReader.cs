using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;

/// <summary>
/// Reads SetupOrchestration records.
/// </summary>
public interface ISetupOrchestrationReader : IOrchestrationSequentialReader<SetupOrchestrationModel>
{
}
