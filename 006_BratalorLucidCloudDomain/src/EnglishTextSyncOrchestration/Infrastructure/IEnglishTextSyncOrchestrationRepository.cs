using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates EnglishTextSyncOrchestration records.
/// </summary>
public interface IEnglishTextSyncOrchestrationRepository : IOrchestrationRepository<EnglishTextSyncOrchestrationIdentifier, EnglishTextSyncOrchestrationModel>
{
}
