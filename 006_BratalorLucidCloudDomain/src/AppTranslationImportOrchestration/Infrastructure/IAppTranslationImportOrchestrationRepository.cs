using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates AppTranslationImportOrchestration records.
/// </summary>
public interface IAppTranslationImportOrchestrationRepository : IOrchestrationRepository<AppTranslationImportOrchestrationIdentifier, AppTranslationImportOrchestrationModel>
{
}
