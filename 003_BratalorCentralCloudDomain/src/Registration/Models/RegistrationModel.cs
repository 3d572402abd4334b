/*
 * Aggregate model for one registration, holding the chosen plan and items, customer, referral,
 * agreement, shipping and processing state. It also holds the money figures Subtotal, Tax, Total
 * and Discount. As an IAggregateModel it carries an Id, ETag and AggregateInfo, with optional
 * promotion and demo fields beside the required currency and shipping flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationModel : IAggregateModel
    {
        /// <summary>
        /// Sets Discount to zero and IsDemo to false. These equal the defaults of their types, so
        /// the starting state is made explicit rather than changed.
        /// </summary>
        public RegistrationModel()
        {
            this.Discount = decimal.Zero;
            this.IsDemo = false;
        }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public ZettaVision.CloudCore.Domain.Models.AggregateInfoModel AggregateInfo { get; set; }

        public string UserId { get; set; }

        public string? UserEmail { get; set; }

        [Required]
        public string Currency { get; set; }

        public bool Assisted { get; set; }

        public string EncryptedPassword { get; set; }

        [Required]
        public RegistrationPlanModel Plan { get; set; }

        public IEnumerable<RegistrationItemModel> Items { get; set; }

        [Required]
        public bool ShippingRequired { get; set; }

        public RegistrationReferralModel Referral { get; set; }

        public RegistrationCustomerModel Customer { get; set; }

        public RegistrationAgreementModel Agreement { get; set; }

        public RegistrationShippingModel Shipping { get; set; }

        public RegistrationProcessInfoModel ProcessInfo { get; set; }

        [Required]
        public decimal Subtotal { get; set; }

        /// <summary>
        /// Nullable unlike Subtotal and Total, so a missing tax can be told apart from a tax of
        /// zero.
        /// </summary>
        public decimal? Tax { get; set; }

        [Required]
        public decimal Total { get; set; }

        public Bratalor.Central.Cloud.Domain.Promotion.Models.PromotionWithDetailsModel Promotion { get; set; }

        public decimal Discount { get; set; }

        public string PaymentTokenError { get; set; }

        [Required]
        public bool IsDemo { get; set; }
        public System.DateTime? DemoExpirationDate { get; set; }
    }
}
