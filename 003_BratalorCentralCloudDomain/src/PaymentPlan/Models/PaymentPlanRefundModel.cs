/*
 * Records one refund on a plan, with its amount and applied part, its transaction ids, and the id
 * of the payment it belongs to.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanRefundModel
    {
        public DateTime CreatedDate { get; set; }
        public string Memo { get; set; }
        public decimal Amount { get; set; }
        public decimal AppliedAmount { get; set; }
        public string TransactionId { get; set; }
        public string GatewayTransactionId { get; set; }
        public string PaymentId { get; set; }
    }
}
