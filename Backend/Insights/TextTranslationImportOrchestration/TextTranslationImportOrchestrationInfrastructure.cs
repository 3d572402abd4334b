using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslationImportOrchestration;

public class TextTranslationImportOrchestrationRepository : OrchestrationRepository<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationRepository
{
    public TextTranslationImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationImportOrchestrationReader : InsightsOrchestrationReader<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationReader
{
    public TextTranslationImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

