/*
 * Holds separate ACH, PayPal and Propay payment details alongside a nullable Type. Nothing here
 * links Type to which of the detail objects is set.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedPartner.Models
{
    public class PartnerPaymentMethodModel
    {
        public PartnerAchPaymentMethodModel Ach { get; set; }

        public PartnerPaypalPaymentMethodModel Paypal { get; set; }

        public PartnerPropayPaymentMethodModel Propay { get; set; }

        public PartnerPaymentMethodTypeEnum? Type { get; set; }
    }
}
