/*
 * Holds the account's public business profile, built from a model in which every part except Name
 * is normalized or validated. Empty email, phone and website become null, and a nested address and
 * distributor info are built only when present. The account aggregate reads DistributorInfo and
 * calls ClearDistributorInfo to keep it consistent with compass settings.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountBusinessProfileValueObject
    {
        private string email;
        private string website;
        private string phone;
        
        private AccountBusinessProfileValueObject()
        {
        }

        public AccountBusinessProfileValueObject(AccountBusinessProfileModel model)
        {
            Name = model.Name;
            Email = model.Email;
            Phone = model.Phone;
            Website = model.Website;
            this.Address = model.Address == null ? null : new StreetAddressValueObject(model.Address);
            DistributorInfo = model.DistributorInfo == null ? null : new AccountBusinessProfileDistributorInfoValueObject(model.DistributorInfo);
        }

        /// <summary>
        /// Removes only the distributor link; the other profile fields stay.
        /// </summary>
        public void ClearDistributorInfo()
        {
            DistributorInfo = null;
        }

        public string Name { get; private set; }

        public string Email
        {
            get => email;
            private set
            {
                // Empty or null email is stored as null, so only a non-empty value goes through
                // EmailValidator.
                if (string.IsNullOrEmpty(value))
                {
                    email = null;
                    return;
                }
                EmailValidator.Validate(value, nameof(Email));
                email = value;
            }
        }
        
        public string Phone
        {
            get => phone;
            set
            {
                // Empty phone becomes null; other values are stored as given, with no format
                // check.
                if (string.IsNullOrEmpty(value))
                {
                    phone = null;
                    return;
                }
                phone = value;
            }
        }

        public string Website
        {
            get => website;
            // Stores the value that UrlValidator returns, not the raw input, so the saved website
            // can differ from what was supplied.
            set => website = string.IsNullOrEmpty(value)
                ? null
                : UrlValidator.NormalizeAndValidate(value, nameof(Website));
        }

        public StreetAddressValueObject Address { get; private set; }

        public AccountBusinessProfileDistributorInfoValueObject DistributorInfo { get; private set; }
    }
}
