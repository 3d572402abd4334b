using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates SetupOrchestration records.
/// </summary>
public interface ISetupOrchestrationRepository : IOrchestrationRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>
{
}
