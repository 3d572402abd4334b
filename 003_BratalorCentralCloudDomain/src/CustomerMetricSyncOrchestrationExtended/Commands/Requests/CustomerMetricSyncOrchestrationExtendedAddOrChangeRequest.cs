/*
 * Carries the customer id list for add-or-change; the handler copies it into an add or a change
 * request, depending on the load result.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests
{
    public class CustomerMetricSyncOrchestrationExtendedAddOrChangeRequest : ICustomerMetricSyncOrchestrationExtendedRequest
    {
        public IEnumerable<string> CustomerIdsNotFoundInSalesforce { get; set; }
    }
}
