/*
 * Exposes text translation export orchestration reads through the generic OrchestrationReader over
 * LucidStore. Only the generic types and the store are supplied here.
 */
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.TextTranslationExportOrchestration;

public class TextTranslationExportOrchestrationReader : OrchestrationReader<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationReader
{
    public TextTranslationExportOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
