using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AngularTranslationExportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAngularTranslationExportOrchestrationReader : IOrchestrationSequentialReader<AngularTranslationExportOrchestrationModel>
    {
    }
}
