/*
 * Sets a registration's referral from a referral code, which is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeReferralWithReferralCodeRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string ReferralCode { get; set; }
    }
}
