using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the TextTranslationImportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface ITextTranslationImportOrchestrationReader : IOrchestrationSequentialReader<TextTranslationImportOrchestrationModel>
    {
    }
}
