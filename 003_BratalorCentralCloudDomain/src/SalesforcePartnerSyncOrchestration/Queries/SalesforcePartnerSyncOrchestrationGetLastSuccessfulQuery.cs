/*
 * Has no fields; its type alone selects the last-completed lookup.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Queries;

public class SalesforcePartnerSyncOrchestrationGetLastSuccessfulQuery
{
}
