/*
 * Describes one stored credit card of a customer: the holder name, number, expiry, payment type,
 * memo, and a flag marking the default card.
 */
using System;
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models
{
    public class CustomerCreditCardModel
    {
        public string Id { get; set; }

        public string NameOnCard { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so it reads as DateTime.MinValue when it has not been
        /// set.
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        public bool Default { get; set; }

        public PaymentMethodTypeEnum Type { get; set; }

        public string Memo { get; set; }
    }
}
