/*
 * Carries the data for creating an account from person and contact info, which are Required along
 * with the time zone id. License, agreement, settings, language, communication preference and
 * registration id are optional, and unlike the aggregate form, the user id is not Required.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateRequest : IAccountRequest
    {
        /// <summary>
        /// Professional products start shown here, whereas AccountCreateForAggregateRequest
        /// defaults them to hidden.
        /// </summary>
        public AccountCreateRequest()
        {
            ShowProfessionalProducts = true;
        }

        public string UserId { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        public AccountCreateLicenseRequest License { get; set; }

        public AccountTermsAndConditionsAgreementModel Agreement { get; set; }

        public string CustomerId { get; set; }

        public AccountCreateSettingsRequest Settings { get; set; }

        public string LanguageId { get; set; }

        public AccountSettingsCommunicationPreferenceModel CommunicationPreference { get; set; }

        [Required]
        public string TimeZoneId { get; set; }

        public string RegistrationId { get; set; }

        public bool ShowProfessionalProducts { get; set; }
    }
}
