/*
 * Lets callers read app-translation export orchestration state; the class types
 * OrchestrationReader by the export identifier and model and passes it LucidStore, inheriting
 * every query.
 */
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.AppTranslationExportOrchestration;

public class AppTranslationExportOrchestrationReader : OrchestrationReader<AppTranslationExportOrchestrationIdentifier, AppTranslationExportOrchestrationModel>, IAppTranslationExportOrchestrationReader
{
    public AppTranslationExportOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
