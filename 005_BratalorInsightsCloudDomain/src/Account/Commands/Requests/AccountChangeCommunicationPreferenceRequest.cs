/*
 * Carries a required communication preference together with an optional text verification code;
 * only the preference is checked by the Required attribute.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeCommunicationPreferenceRequest : IAccountRequest
    {
        [Required]
        public AccountSettingsCommunicationPreferenceModel CommunicationPreference { get; set; }

        public string TextVerificationCode { get; set; }
    }
}
