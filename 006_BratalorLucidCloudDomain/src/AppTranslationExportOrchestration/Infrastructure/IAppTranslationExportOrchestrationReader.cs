using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;

/// <summary>
/// Reads AppTranslationExportOrchestration records.
/// </summary>
public interface IAppTranslationExportOrchestrationReader : IOrchestrationSequentialReader<AppTranslationExportOrchestrationModel>
{
}
