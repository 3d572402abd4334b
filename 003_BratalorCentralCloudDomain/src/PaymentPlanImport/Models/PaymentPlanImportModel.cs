/*
 * Tracks one payment plan import run for a financial subscription, as an aggregate with an id, an
 * ETag and aggregate info. It carries the financed amounts, currency, payment profile and plan
 * start date. It also holds the run's process status, error and metrics, its start, optional end
 * and duration, and a Locked flag with an optional lock expiration.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models
{
    public class PaymentPlanImportModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        public bool IsLegacy { get; set; }
        [Required]
        public DateTime ProductSubscriptionLastModifiedDate { get; set; }
        public decimal FinancedAmount { get; set; }
        public decimal? FinancedMonthlyPaymentAmount { get; set; }
        public string Currency { get; set; }
        public string PaymentProfileId { get; set; }
        public DateTime? FinancedPlanStartDate { get; set; }
        [Required]
        public string FinancialSubscriptionId { get; set; }
        [Required]
        public ProcessStatusEnum Status { get; set; }
        public ErrorModel Error { get; set; }
        [Required]
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        [Required]
        public TimeSpan Duration { get; set; }
        public DateTime? LockExpiration { get; set; }
        [Required]
        public bool Locked { get; set; }
        [Required]
        public ImportMetricsModel Metrics { get; set; }

        /// <summary>
        /// IsLegacy starts false. Every other member keeps its type default until it is set.
        /// </summary>
        public PaymentPlanImportModel()
        {
            IsLegacy = false;
        }
    }
}
