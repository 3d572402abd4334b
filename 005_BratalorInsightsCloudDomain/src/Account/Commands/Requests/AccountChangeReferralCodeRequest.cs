/*
 * Carries a referral code for the account, which validation requires to be present.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeReferralCodeRequest : IAccountRequest
    {
        [Required]
        public string ReferralCode { get; set; }
    }
}
