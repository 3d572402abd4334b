/*
 * Creates a registration aggregate from resolved data: user, currency, priced items, a required
 * plan, customer, promotion details, referral and demo settings. Unlike the id-based create
 * request, it holds full models instead of ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationCreateForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        public RegistrationCreateForAggregateRequest() : base()
        {
            // Assisted and IsDemo start false unless the caller sets them.
            Assisted = false;
            IsDemo = false;
        }
        
        public string UserId { get; set; }
        public string UserEmail { get; set; }
        public string Currency { get; set; }
        public IEnumerable<RegistrationItemCreateForAggregateRequest> Items { get; set; }

        [Required]
        public RegistrationCreatePlanForAggregateRequest Plan { get; set; }
        public RegistrationCustomerModel Customer { get; set; }
        public bool Assisted { get; set; }
        public bool IsDemo { get; set; }
        /// <summary>
        /// DemoExpirationDate is nullable and is set independently of IsDemo.
        /// </summary>
        public DateTime? DemoExpirationDate { get; set; }
        /// <summary>
        /// Carries the full promotion with its details rather than a promotion id.
        /// </summary>
        public PromotionWithDetailsModel Promotion { get; set; }
        public RegistrationReferralChangeForAggregateRequest Referral { get; set; }
    }
}
