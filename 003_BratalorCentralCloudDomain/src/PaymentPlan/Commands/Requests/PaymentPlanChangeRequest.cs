/*
 * Holds the next billing date and amount to apply when a plan changes.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests
{
    public class PaymentPlanChangeRequest : IPaymentPlanRequest
    {
        public DateTime NextBillingDate { get; set; }
        public decimal NextBillingAmount { get; set; }
    }
}
