/*
 * Parameterless marker query that selects the handler's get-last overload.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries
{
    public class CustomerMetricSyncOrchestrationExtendedGetLastQuery
    {
    }
}
