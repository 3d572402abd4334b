/*
 * Extends the generic orchestration query handler, closed over the Auth0 email sync model. It adds
 * one query that returns the last successful orchestration.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Queries
{
    public interface IAuth0EmailSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<Auth0EmailSyncOrchestrationModel>
    {
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default);
    }
}
