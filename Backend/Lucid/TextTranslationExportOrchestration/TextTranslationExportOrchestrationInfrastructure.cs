/*
 * Binds the text translation export orchestration repository contract to the generic
 * OrchestrationRepository over LucidStore. The subclass only supplies the identifier and model
 * types and forwards the store.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.TextTranslationExportOrchestration;

public class TextTranslationExportOrchestrationRepository : OrchestrationRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationRepository
{
    public TextTranslationExportOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
