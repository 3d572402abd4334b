using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;

/// <summary>
/// Reads EnglishTextSyncOrchestration records.
/// </summary>
public interface IEnglishTextSyncOrchestrationReader : IOrchestrationSequentialReader<EnglishTextSyncOrchestrationModel>
{
}
