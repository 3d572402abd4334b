using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AngularTranslationExportOrchestration runs.
    /// </summary>
    public interface IAngularTranslationExportOrchestrationRepository : IOrchestrationSequentialRepository<AngularTranslationExportOrchestrationIdentifier, AngularTranslationExportOrchestrationModel>
    {
    }
}
