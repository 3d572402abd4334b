/*
 * Gives the app-translation export orchestration its storage; the repository is
 * OrchestrationRepository closed over the export identifier and model, and its constructor only
 * forwards LucidStore, so every operation is inherited.
 */
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AppTranslationExportOrchestration;

public class AppTranslationExportOrchestrationRepository : OrchestrationRepository<AppTranslationExportOrchestrationIdentifier, AppTranslationExportOrchestrationModel>, IAppTranslationExportOrchestrationRepository
{
    public AppTranslationExportOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
