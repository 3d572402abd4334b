/*
 * Input for the aggregate's public constructor; CustomerId can be assigned only from inside this
 * assembly.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportAddForAggregateRequest
    {
        public string CustomerId { get; internal set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }
    }
}
