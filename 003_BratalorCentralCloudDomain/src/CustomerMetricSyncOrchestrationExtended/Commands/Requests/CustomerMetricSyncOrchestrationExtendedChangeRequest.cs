/*
 * Carries the replacement customer id list, which Apply assigns in full. Null or empty input
 * clears the stored list to null.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests
{
    public class CustomerMetricSyncOrchestrationExtendedChangeRequest : ICustomerMetricSyncOrchestrationExtendedRequest
    {
        public IEnumerable<string> CustomerIdsNotFoundInSalesforce { get; set; }
    }
}
