using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Queries;

/// <summary>
/// Query entry point for AppTranslationImportOrchestration records.
/// </summary>
public interface IAppTranslationImportOrchestrationQueryHandler : IOrchestrationQueryHandler<AppTranslationImportOrchestrationModel>
{
}
