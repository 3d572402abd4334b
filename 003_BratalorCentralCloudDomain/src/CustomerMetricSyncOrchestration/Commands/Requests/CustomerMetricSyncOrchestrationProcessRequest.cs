/*
 * Carries the resume state for one sync processing step. This covers an optional CheckOnOrAfter
 * date, a continuation token and the unfinished customer metric ids. It also tracks the
 * CheckForCustomerIdsNotFoundInSalesforceIn value, a checked count that starts at zero, and a flag
 * for when that check has finished.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands.Requests
{
    public class CustomerMetricSyncOrchestrationProcessRequest : ICustomerMetricSyncOrchestrationRequest
    {
        public CustomerMetricSyncOrchestrationProcessRequest()
        {
            CustomerIdsNotFoundInSalesforceCheckedCount = 0;
        }

        public DateTime? CheckOnOrAfter { get; set; }

        public string ContinuationToken { get; set; }

        public IEnumerable<string> UnfinishedCustomerMetricIds { get; set; }

        public string CheckForCustomerIdsNotFoundInSalesforceIn { get; set; }

        public int CustomerIdsNotFoundInSalesforceCheckedCount { get; set; }

        public bool FinishedCheckingForCustomerIdsNotFoundInSalesforce { get; set; }
    }
}
