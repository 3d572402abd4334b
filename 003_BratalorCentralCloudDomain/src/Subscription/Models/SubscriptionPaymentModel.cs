/*
 * Captures a subscription's billing state: balances, price, frequency, billing dates and next
 * amount, plus optional net terms, card summary and payment descriptors.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using System;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionPaymentModel
    {
        #region Properties
        /// <summary>
        /// Decimal amounts default to zero when unset, while the nullable dates and NetTerms
        /// default to null.
        /// </summary>
        public decimal Balance { get; set; }

        public decimal CreditBalance { get; set; }

        public decimal Price { get; set; }

        public SubscriptionPaymentFrequencyEnum Frequency { get; set; }

        public DateTime? LastBillingDate { get; set; }

        public DateTime? NextBillingDate { get; set; }

        public decimal NextBillingAmount { get; set; }

        public int? NetTerms { get; set; }

        public CreditCardSummaryModel? CreditCard { get; set; }

        public string? PaymentType { get; set; }

        public string? CollectionMethod { get; set; }

        /// <summary>
        /// Currency is a plain string; nothing here ties the decimal amounts to it.
        /// </summary>
        public string? Currency { get; set; }
        #endregion
    }
}
