using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the AngularTranslationImportOrchestration runs.
    /// </summary>
    public interface IAngularTranslationImportOrchestrationQueryHandler : IOrchestrationQueryHandler<AngularTranslationImportOrchestrationModel>
    {
    }
}
