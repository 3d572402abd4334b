/*
 * Rerun data applied to the aggregate: the new subscription last-modified date, and Force, which
 * also bumps the force-run count.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportRerunForAggregateRequest
    {
        public PaymentPlanImportRerunForAggregateRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }

        public DateTime SubscriptionLastModifiedDate { get; set; }
    }
}
