/*
 * Carries what is needed to create an account aggregate. User id, master client info, settings and
 * referral code are marked Required, while customer id, license, agreement and registration id may
 * be omitted.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateForAggregateRequest : IAccountRequest
    {
        /// <summary>
        /// Defaults professional products to hidden, the opposite of AccountCreateRequest, which
        /// starts with true.
        /// </summary>
        public AccountCreateForAggregateRequest()
        {
            ShowProfessionalProducts = false;
        }

        [Required]
        public string UserId { get; set; }

        public string CustomerId { get; set; }

        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }

        public AccountCreateLicenseForAggregateRequest License { get; set; }

        public AccountTermsAndConditionsAgreementModel Agreement { get; set; }

        [Required]
        public AccountSettingsModel Settings { get; set; }

        [Required]
        public string ReferralCode { get; set; }

        public string RegistrationId { get; set; }

        [Required]
        public bool ShowProfessionalProducts { get; set; }
    }
}
