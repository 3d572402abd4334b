/*
 * Rerun data for the aggregate. It replaces CustomerId and the subscription date, and a true Force
 * also increments the forced-run count.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportRerunForAggregateRequest
    {
        public SubscriptionProImportRerunForAggregateRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }

        public string CustomerId { get; set; }
    }
}
