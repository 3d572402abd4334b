using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AngularTranslationImportOrchestration runs.
    /// </summary>
    public interface IAngularTranslationImportOrchestrationRepository : IOrchestrationSequentialRepository<AngularTranslationImportOrchestrationIdentifier, AngularTranslationImportOrchestrationModel>
    {
    }
}
