/*
 * Values that the aggregate's constructor copies into a new import; FinancedAmount is not nullable
 * here, so leaving it at 0 fails the aggregate's positive-amount check.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportAddForAggregateRequest
    {
        public PaymentPlanImportAddForAggregateRequest()
        {
            IsLegacy = false;
        }

        public DateTime ProductSubscriptionLastModifiedDate { get; set; }

        public decimal FinancedAmount { get; set; }

        public decimal? FinancedMonthlyPaymentAmount { get; set; }

        public bool IsLegacy { get; set; }

        public DateTime? FinancedPlanStartDate { get; set; }

        public string Currency { get; set; }

        public string PaymentProfileId { get; set; }
    }
}
