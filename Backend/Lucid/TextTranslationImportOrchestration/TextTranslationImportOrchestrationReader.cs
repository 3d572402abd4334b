/*
 * Exposes text translation import orchestration reads through the generic OrchestrationReader over
 * LucidStore. Only the generic types and the store are supplied here.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.TextTranslationImportOrchestration;

public class TextTranslationImportOrchestrationReader : OrchestrationReader<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationReader
{
    public TextTranslationImportOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
