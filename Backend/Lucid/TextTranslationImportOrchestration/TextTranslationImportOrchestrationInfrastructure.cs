/*
 * Binds the text translation import orchestration repository contract to the generic
 * OrchestrationRepository over LucidStore. The subclass only supplies the identifier and model
 * types and forwards the store.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.TextTranslationImportOrchestration;

public class TextTranslationImportOrchestrationRepository : OrchestrationRepository<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationRepository
{
    public TextTranslationImportOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
