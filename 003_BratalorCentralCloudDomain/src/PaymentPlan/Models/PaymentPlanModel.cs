/*
 * Describes one payment plan: its customer, its balances in one currency, the next billing date
 * and amount, a card summary, the last error and failed-charge history, and a status. The
 * processor orchestration reads Status and NextBillingDate to decide which plans to skip, and it
 * counts a plan as failed when its status comes back as Error.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanModel
    {
        [Required]
        public string Id { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
        public CustomerModel Customer { get; set; }
        [Required]
        public decimal Balance { get; set; }
        [Required]
        public decimal CreditBalance { get; set; }
        public decimal PrepaymentBalance { get; set; }
        [Required]
        public string Currency { get; set; }
        /// <summary>
        /// A null date never counts as future in the processor's check, so a plan with no date goes
        /// on to be processed rather than skipped.
        /// </summary>
        public DateTime? NextBillingDate { get; set; }
        public decimal? NextBillingAmount { get; set; }
        public CreditCardSummaryModel CreditCard { get; set; }
        public string PaymentType { get; set; }
        public string Error { get; set; }
        public DateTime? LastFailedChargeDate { get; set; }
        public int? FailedChargeCount { get; set; }
        public string ProductSubscriptionId { get; set; }
        [Required]
        public PaymentPlanStatusEnum Status { get; set; }
        public string MetadataFinancedPlanCalculatedStatus { get; set; }
        public DateTime? CancelDate { get; set; }
    }
}
