/*
 * Data that the aggregate's public constructor copies; CustomerId can only be set from inside this
 * assembly.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportAddForAggregateRequest
    {
        public string CustomerId { get; internal set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }
    }
}
