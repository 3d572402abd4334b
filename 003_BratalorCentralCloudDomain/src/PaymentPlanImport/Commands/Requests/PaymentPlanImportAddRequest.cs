/*
 * Add request marked as a payment plan import request, with every amount, date and string optional
 * and IsLegacy false unless set; the aggregate enforces the legacy-only requirements.
 */
using System;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests
{
    public class PaymentPlanImportAddRequest : IPaymentPlanImportRequest
    {
        public PaymentPlanImportAddRequest()
        {
            IsLegacy = false;
        }

        public bool IsLegacy { get; set; }

        public decimal? FinancedAmount { get; set; }

        public decimal? FinancedMonthlyPaymentAmount { get; set; }

        public DateTime? FinancedPlanStartDate { get; set; }

        public string Currency { get; set; }

        public string PaymentProfileId { get; set; }
    }
}
