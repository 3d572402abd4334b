/*
 * Lets callers read app-translation import orchestration state; the class types
 * OrchestrationReader by the import identifier and model and passes it LucidStore, inheriting
 * every query.
 */
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.AppTranslationImportOrchestration;

public class AppTranslationImportOrchestrationReader : OrchestrationReader<AppTranslationImportOrchestrationIdentifier, AppTranslationImportOrchestrationModel>, IAppTranslationImportOrchestrationReader
{
    public AppTranslationImportOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
