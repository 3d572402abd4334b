/*
 * Paged list query; its PageParameters carry the item limit and continuation token, and the class
 * attribute names the collection.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries
{
    [Identifier("CustomerMetricSyncOrchestrationExtendeds")]
    public class CustomerMetricSyncOrchestrationExtendedGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }
    }
}
