using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the TextTranslationImportOrchestration runs.
    /// </summary>
    public interface ITextTranslationImportOrchestrationRepository : IOrchestrationSequentialRepository<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>
    {
    }
}
