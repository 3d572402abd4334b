/*
 * Parameterless query that asks the handler for the first completed orchestration run it finds.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Queries
{
    public class SubscriptionImportOrchestrationGetLastSuccessfulQuery
    {
    }
}
