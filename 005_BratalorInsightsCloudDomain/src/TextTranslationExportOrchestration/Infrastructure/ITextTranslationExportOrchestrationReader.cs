using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the TextTranslationExportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface ITextTranslationExportOrchestrationReader : IOrchestrationSequentialReader<TextTranslationExportOrchestrationModel>
    {
    }
}
