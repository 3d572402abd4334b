using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the TextTranslationImportOrchestration runs.
    /// </summary>
    public interface ITextTranslationImportOrchestrationQueryHandler : IOrchestrationQueryHandler<TextTranslationImportOrchestrationModel>
    {
    }
}
