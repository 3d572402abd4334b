/*
 * Gives the app-translation import orchestration its storage; the repository is
 * OrchestrationRepository closed over the import identifier and model, and its constructor only
 * forwards LucidStore, so every operation is inherited.
 */
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AppTranslationImportOrchestration;

public class AppTranslationImportOrchestrationRepository : OrchestrationRepository<AppTranslationImportOrchestrationIdentifier, AppTranslationImportOrchestrationModel>, IAppTranslationImportOrchestrationRepository
{
    public AppTranslationImportOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
