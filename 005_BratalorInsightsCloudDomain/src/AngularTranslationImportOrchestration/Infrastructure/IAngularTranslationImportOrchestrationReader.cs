using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AngularTranslationImportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAngularTranslationImportOrchestrationReader : IOrchestrationSequentialReader<AngularTranslationImportOrchestrationModel>
    {
    }
}
