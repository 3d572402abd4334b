/*
 * Parameterless marker query that Auth0EmailSyncOrchestrationQueryHandler uses to fetch the last
 * Completed orchestration.
 */
namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Queries
{
    public class Auth0EmailSyncOrchestrationGetLastSucessfulQuery
    {
        public Auth0EmailSyncOrchestrationGetLastSucessfulQuery()
        {
        }
    }
}
