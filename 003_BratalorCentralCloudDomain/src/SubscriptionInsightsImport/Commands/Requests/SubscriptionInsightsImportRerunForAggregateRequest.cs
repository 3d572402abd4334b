/*
 * Input to the aggregate's rerun: a new customer id and subscription date, plus Force, which
 * defaults to false and, when true, adds a force-run metric.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportRerunForAggregateRequest
    {
        public SubscriptionInsightsImportRerunForAggregateRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }
        public string CustomerId { get; set; }
    }
}
