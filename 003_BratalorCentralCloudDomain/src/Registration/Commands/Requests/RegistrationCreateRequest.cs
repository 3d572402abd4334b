/*
 * Creates a registration from ids for the user, customer and promotion, plus the currency, items,
 * a required plan, the referral, a referral code and demo settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreateRequest : IRegistrationRequest, IAggregateRequest
    {
        public RegistrationCreateRequest() : base()
        {
            // Assisted and IsDemo start false unless the caller sets them.
            Assisted = false;
            IsDemo = false;
        }
        
        public string UserId { get; set; }
        public string CustomerId { get; set; }
        public string Currency { get; set; }
        public IEnumerable<RegistrationItemCreateRequest> Items { get; set; }

        [Required]
        public RegistrationCreatePlanRequest Plan { get; set; }
        public bool Assisted { get; set; }
        public string PromotionId { get; set; }
        public bool IsDemo { get; set; }
        public DateTime? DemoExpirationDate { get; set; }
        public RegistrationReferralCreateRequest Referral { get; set; }
        /// <summary>
        /// ReferralCode is separate from the Referral details, and both are optional.
        /// </summary>
        public string ReferralCode {get;set;}
    }
}
