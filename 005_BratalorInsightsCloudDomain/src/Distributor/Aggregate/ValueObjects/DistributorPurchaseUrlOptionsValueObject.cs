/*
 * Holds a distributor's purchase link settings: a normalized URL, an optional referral URL
 * template and a flag for custom referral URLs. Null or empty strings are stored as null, so an
 * unset value reads back as null rather than "".
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.ValueObjects
{
    using System;
    using Bratalor.Insights.Cloud.Domain.Common.Validators;
    using Bratalor.Insights.Cloud.Domain.Distributor.Models;

    public class DistributorPurchaseUrlOptionsValueObject
    {
        private string url;
        private string referralUrlTemplate;

        private DistributorPurchaseUrlOptionsValueObject()
        { 
        }

        public DistributorPurchaseUrlOptionsValueObject(DistributorPurchaseUrlOptionsModel model)
        {
            this.Url = model.Url;
            this.ReferralUrlTemplate = model.ReferralUrlTemplate;
            this.AllowCustomReferralUrl = model.AllowCustomReferralUrl;
        }

        public string Url
        {
            get => this.url;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.url = null;
                    return;
                }

                // The stored value is what NormalizeAndValidate returns, not the caller's original
                // text.
                this.url = UrlValidator.NormalizeAndValidate(value);
            }
        }

        public string ReferralUrlTemplate
        {
            get => this.referralUrlTemplate;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.referralUrlTemplate = null;
                    return;
                }

                // The check is case-sensitive, so a template containing {{ReferralCode}} is
                // rejected.
                if (!value.Contains("{{referralcode}}"))
                {
                    throw new ArgumentException("ReferralUrlTemplate must contain {{referralcode}}");
                }
                
                // The placeholder is swapped for a plain word only for validation. The stored
                // template keeps {{referralcode}} and is not normalized.
                UrlValidator.Validate(value.Replace("{{referralcode}}", "referralcode"));
                
                this.referralUrlTemplate = value;
            }
        }

        public bool AllowCustomReferralUrl { get; private set; }
    }
}
