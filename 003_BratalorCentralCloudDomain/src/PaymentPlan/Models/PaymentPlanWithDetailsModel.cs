/*
 * Bundles a payment plan with its payments, refunds and financed amount. Only the plan itself
 * carries the Required mark; the two lists do not.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanWithDetailsModel
    {
        [Required]
        public PaymentPlanModel PaymentPlan { get; set; }
        public IEnumerable<PaymentPlanPaymentModel> Payments { get; set; }
        public IEnumerable<PaymentPlanRefundModel> Refunds { get; set; }
        public decimal FinancedAmount { get; set; }
    }
}
