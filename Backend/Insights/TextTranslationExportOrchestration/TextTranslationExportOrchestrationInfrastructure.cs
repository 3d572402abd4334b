using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslationExportOrchestration;

public class TextTranslationExportOrchestrationRepository : OrchestrationRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationRepository
{
    public TextTranslationExportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationExportOrchestrationReader : InsightsOrchestrationReader<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>, ITextTranslationExportOrchestrationReader
{
    public TextTranslationExportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

