using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the TextTranslationExportOrchestration runs.
    /// </summary>
    public interface ITextTranslationExportOrchestrationRepository : IOrchestrationSequentialRepository<TextTranslationExportOrchestrationIdentifier, TextTranslationExportOrchestrationModel>
    {
    }
}
