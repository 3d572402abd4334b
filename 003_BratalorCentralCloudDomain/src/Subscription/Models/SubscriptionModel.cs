/*
 * Gives the top-level view of one subscription: id, aggregate bookkeeping, customer, software
 * product, payment, status and cancellation. Validation rejects a model lacking Id,
 * SoftwareProduct, Payment, Status or Cancel; AggregateInfo and Customer may be null.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionModel
    {
        [Required]
        public string Id { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public CustomerModel Customer { get; set; }

        [Required]
        public SubscriptionSoftwareProductModel SoftwareProduct { get; set; }

        [Required]
        public SubscriptionPaymentModel Payment { get; set; }

        /// <summary>
        /// Status is free text, so its allowed values are not enforced here.
        /// </summary>
        [Required]
        public string Status { get; set; }

        public DateTime? OnHoldDate { get; set; }

        [Required]
        public SubscriptionCancelModel Cancel { get; set; }
    }
}
