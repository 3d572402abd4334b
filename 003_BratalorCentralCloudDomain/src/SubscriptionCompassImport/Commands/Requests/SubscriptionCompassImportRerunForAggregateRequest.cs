/*
 * Input for a rerun applied to the aggregate. Customer and date overwrite the stored values; Force
 * defaults to false and, when true, also counts a forced run.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportRerunForAggregateRequest
    {
        public SubscriptionCompassImportRerunForAggregateRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }

        public string CustomerId { get; set; }
    }
}
