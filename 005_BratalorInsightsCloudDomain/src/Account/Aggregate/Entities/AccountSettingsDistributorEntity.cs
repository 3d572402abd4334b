/*
 * Describes one distributor entry in account settings, built from a model. An empty referral code
 * or custom URL is turned into null, and a custom URL is also normalized by UrlValidator. The
 * constructor then refuses an entry in which both ended up non-null.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{
    public class AccountSettingsDistributorEntity
    {

        private string id;

        private string customReferralUrl;

        private string referralCode;

        private AccountSettingsDistributorEntity() { }

        public AccountSettingsDistributorEntity(AccountSettingsDistributorModel model)
        {
            Id = model.Id;
            ReferralCode = model.ReferralCode;
            CustomReferralUrl = model.CustomReferralUrl;

            // This runs after both setters, so an empty string counts as unset. Code "" with a URL
            // passes, code "X" with URL "" passes, and both non-empty throws. Assigning the
            // properties later does not run this check.
            if(ReferralCode != null && CustomReferralUrl != null)
            {
                throw new InvalidOperationException("Cannot set both ReferralCode and CustomReferralUrl");
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                RequiredStringValidator.Validate(value, "id");
                id = value;
            }
        }

        public string ReferralCode
        {
            get
            {
                return referralCode;
            }
            set
            {
                if(string.IsNullOrEmpty(value))
                {
                    referralCode = null;
                    return;
                }

                referralCode = value;
            }
        }

        public string CustomReferralUrl
        {
            get
            {
                return customReferralUrl;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    customReferralUrl = null;
                    return;
                }

                // Stores the form that UrlValidator returns, so the getter may not give back the
                // exact string that was passed in.
                customReferralUrl = UrlValidator.NormalizeAndValidate(value);
            }
        }
    }
}
