/*
 * Records one payment on a plan: when it was created and received, its amount and applied part,
 * the payment method, the transaction ids, and whether it was a prepayment.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanPaymentModel
    {
        public DateTime CreatedDate { get; set; }
        public DateTime? ReceivedOn { get; set; }
        public string Memo { get; set; }
        public decimal Amount { get; set; }
        public decimal AppliedAmount { get; set; }
        public PaymentPlanPaymentMethodModel PaymentMethod { get; set; }
        public string TransactionId { get; set; }
        public bool Prepayment { get; set; }
        public string GatewayTransactionId { get; set; }
    }
}
