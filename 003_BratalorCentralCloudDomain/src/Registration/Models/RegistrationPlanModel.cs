/*
 * Describes the plan chosen during registration: the software product, add-on ids, hand cradle
 * option, payment frequency and its prices. It also holds the optional library name and whether
 * that library needs medical credentials.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationPlanModel
    {
        [Required]
        public SoftwareProductModel SoftwareProduct { get; set; }

        /// <summary>
        /// Not marked Required, so it may be null instead of an empty sequence.
        /// </summary>
        public IEnumerable<string> AddonIds { get; set; }

        [Required]
        public bool IncludeHandCradle { get; set; }

        [Required]
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }

        [Required]
        public decimal SubscriptionPrice { get; set; }

        [Required]
        public decimal InitialPrice { get; set; }

        [Required]
        public decimal Total { get; set; }

        public string? LibraryName { get; set; }

        [Required]
        public bool LibraryRequiresMedicalCredentials { get; set; }
    }
}
