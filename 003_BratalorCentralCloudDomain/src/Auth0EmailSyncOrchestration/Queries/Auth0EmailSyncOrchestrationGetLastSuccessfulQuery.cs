/*
 * Empty marker query for finding a run whose status is Success.
 */
namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Queries
{
    public class Auth0EmailSyncOrchestrationGetLastSuccessfulQuery
    {
    }
}
