/*
 * Builds on the generic orchestration query handler, bound to the English text sync model, adding
 * one extra lookup.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Queries
{
    /// <summary>
    /// EnglishTextSyncOrchestration query handler
    /// </summary>
    public interface IEnglishTextSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<EnglishTextSyncOrchestrationModel>
    {
        /// <summary>
        /// Returns the last successful English text sync orchestration, alongside the inherited
        /// orchestration queries.
        /// </summary>
        Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default);
    }
}
