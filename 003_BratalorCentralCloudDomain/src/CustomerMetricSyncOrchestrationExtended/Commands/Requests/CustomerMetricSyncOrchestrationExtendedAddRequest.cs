/*
 * Carries the initial customer id list. The aggregate constructor validates it, and null or empty
 * input is stored as null.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests
{
    public class CustomerMetricSyncOrchestrationExtendedAddRequest : ICustomerMetricSyncOrchestrationExtendedRequest
    {
        public IEnumerable<string> CustomerIdsNotFoundInSalesforce { get; set; }
    }
}
