/*
 * Plain data classes for cancelling a subscription, its finance metadata, a remote sign-up URL and
 * agreement metadata. They hold no logic, and the [Required] attributes constrain them only where
 * data-annotation validation is run on them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using ZettaVision.CloudCore.Domain.JsonConverters;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;


namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionCancelModel
    {
        /// <summary>
        /// Because the property is a non-nullable bool, an omitted value arrives as false and still
        /// satisfies Required.
        /// </summary>
        [Required]
        public bool CancelAtEndOfPeriod { get; set; }
        public DateTime? DelayedDate { get; set; }
        public DateTime? Date { get; set; }
        public string ReasonCode { get; set; }
        public string CancellationMessage { get; set; }
    }

    public class SubscriptionMetadataFinanceModel
    {
        public decimal? FinancedAmount { get; set; }
        public decimal? FinancedMonthlyPaymentAmount { get; set; }
        public DateTime? FinancedPlanStartDate { get; set; }
        public string FinancialSubscriptionId { get; set; }
    }

    public class SubscriptionLucidModel
    {
        [Required] public string RemoteSignUpUrl { get; set; }
    }

    public class SubscriptionMetadataAgreementModel
    {
        [Required] public DateTime Date { get; set; }
        public string Id { get; set; }
        public string IpAddress { get; set; }
        public int? Version { get; set; }
    }
}
