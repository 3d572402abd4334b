/*
 * Holds referral details for aggregate requests: a required name and an optional email, phone,
 * referral code, customer id, and the referral source.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationReferralChangeForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public PersonNameSummaryModel Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string ReferralCode { get; set; }
        public string CustomerId { get; set; }
        /// <summary>
        /// Source is a non-nullable enum, so it takes the enum's default value when it is not
        /// given.
        /// </summary>
        public RegistrationReferralSourceEnum Source { get; set; }
    }
}
