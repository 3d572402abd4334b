using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;

/// <summary>
/// Reads AppTranslationImportOrchestration records.
/// </summary>
public interface IAppTranslationImportOrchestrationReader : IOrchestrationSequentialReader<AppTranslationImportOrchestrationModel>
{
}
