/*
 * Holds the financed-plan values of one product subscription: the next charge date, the monthly
 * amount, the status and the calculated status, the last error, and the date and count of failed
 * charges, each of them optional.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Models
{
    public class PaymentPlanMetadataModel
    {
        public string ProductSubscriptionId { get; set; }
        public DateTime? FinancedPlanNextChargeDate { get; set; }
        public decimal? FinancedMonthlyPaymentAmount { get; set; }
        public string FinancedPlanStatus { get; set; }
        public string FinancedPlanCalculatedStatus { get; set; }
        public string FinancedPlanError { get; set; }
        public DateTime? FinancedPlanLastFailedChargeDate { get; set; }
        public int? FinancedPlanFailedChargeCount { get; set; }
    }
}
