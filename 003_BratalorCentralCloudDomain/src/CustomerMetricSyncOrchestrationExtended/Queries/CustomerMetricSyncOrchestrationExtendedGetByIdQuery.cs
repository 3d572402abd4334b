/*
 * Requests one extended aggregate by Id; the attribute on Id names its collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries
{
    public class CustomerMetricSyncOrchestrationExtendedGetByIdQuery
    {
        [Identifier("CustomerMetricSyncOrchestrationExtendeds")]
        public string Id { get; set; }
    }
}
