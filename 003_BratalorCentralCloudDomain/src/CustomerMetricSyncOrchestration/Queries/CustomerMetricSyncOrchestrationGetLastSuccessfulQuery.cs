/*
 * Query with no fields; its type alone identifies the request.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Queries
{
    public class CustomerMetricSyncOrchestrationGetLastSuccessfulQuery
    {
    }
}
