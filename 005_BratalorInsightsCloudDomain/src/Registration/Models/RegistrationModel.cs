/*
 * Stored state of one registration, exposed as an IAggregateModel with an Id and an ETag. Status,
 * language, communication preference and aggregate info are [Required], while account info,
 * agreement and ProcessInfo may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationModel: IAggregateModel
    {
        #region Constructors

        public RegistrationModel()
        {
            // Default "en" lets a fresh instance pass the [Required] LanguageId check without
            // caller input.
            LanguageId = "en";
            // Non-null default for the [Required] preference, so callers can edit it instead of
            // having to create one first.
            CommunicationPreference = new AccountSettingsCommunicationPreferenceModel();
        }

        #endregion

        #region Public Properties
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public RegistrationStatusEnum Status { get; set; }

        public RegistrationAccountInfoModel AccountInfo { get; set; }

        [Required]
        public string LanguageId { get; set; }

        [Required]
        public AccountSettingsCommunicationPreferenceModel CommunicationPreference { get; set; }

        public string VerifiedText { get; set; }

        public string TimeZoneId{ get; set; }

        public AccountTermsAndConditionsAgreementModel Agreement { get; set; }

        public RegistrationProcessInfoModel ProcessInfo { get; set; }
        #endregion
    }
}
