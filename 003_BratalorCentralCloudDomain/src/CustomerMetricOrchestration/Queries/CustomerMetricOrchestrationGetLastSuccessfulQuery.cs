/*
 * Parameterless marker query; its type alone selects the handler's last-successful overload.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Queries
{
    public class CustomerMetricOrchestrationGetLastSuccessfulQuery
    {
    }
}
