/*
 * Holds an account's state as an aggregate: an Id, customer, license and settings entities, an
 * optional business profile, an optional master client id and a device-limit exemption flag. The
 * public constructor builds it from a create request with default report settings. After that,
 * each change request goes to its own Apply overload, which either sets a property here or hands
 * the request on to the entity that owns the data. Private setters keep their rules on every path:
 * Id must be a non-empty string, the three entities can never be null, and an empty master client
 * id is stored as null.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate
{
    public class AccountAggregate : IAggregate
    {
        private string id;
        private AccountCustomerEntity customer;
        private AccountLicenseEntity license;
        private AccountSettingsEntity settings;
        private string masterClientId;

        /// <summary>
        /// Private, so only this class or reflection can call it; it sets the exemption flag to
        /// false and leaves every other member unset.
        /// </summary>
        private AccountAggregate()
        {
            this.ExemptFromDeviceLimit = false;
        }

        public AccountAggregate(AccountIdentifier identifier, AccountCreateRequest request)
        {
            this.Id = identifier.Id;
            // A null Customer or License in the request reaches the setter as null and throws
            // ArgumentNullException, so both parts are required here as well as in the command
            // handler.
            this.Customer = request.Customer == null ? null : new AccountCustomerEntity(request.Customer);
            this.License = request.License == null ? null : new AccountLicenseEntity(request.License);
            // Settings are not taken from the request; every new account starts with a report
            // model built by its parameterless constructor.
            this.Settings = new AccountSettingsEntity(new AccountCreateSettingsRequest {Report = new Models.AccountSettingsReportModel()});
            this.BusinessProfile = null;
        }

        /// <summary>
        /// Uses the same collection name as the Identifier attribute on AccountIdentifier.Id.
        /// </summary>
        [Identifier(collectionName: "Accounts")]
        public string Id
        {
            get => this.id;
            private set 
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        public AccountCustomerEntity Customer
        {
            get => this.customer;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(this.Customer));
                }

                this.customer = value;
            }
        }

        public AccountLicenseEntity License
        {
            get => this.license;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(this.License));
                }

                this.license = value;
            }
        }

        public AccountSettingsEntity Settings
        {
            get => this.settings;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(this.Settings));
                }

                this.settings = value;
            }
        }

        public AccountBusinessProfileValueObject BusinessProfile { get; private set; }

        public string MasterClientId
        {
            get => this.masterClientId;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Folds an empty string into null so a cleared value has a single stored form.
                    value = null;
                }

                this.masterClientId = value;
            }
        }

        public bool ExemptFromDeviceLimit { get; private set; }

        public void Apply(AccountChangeBusinessProfileAndReportSettingsRequest request)
        {
            // The report part is wrapped into the request type the settings entity accepts. The
            // business profile is then replaced whole: a null profile clears it, otherwise every
            // link is validated again.
            this.Settings.Apply(new AccountChangeReportSettingsRequest {ReportSettings = request.ReportSettings});
            this.BusinessProfile = request.BusinessProfile == null ? null : new AccountBusinessProfileValueObject(request.BusinessProfile);
        }

        public void Apply(AccountChangeCustomerRequest request)
        {
            this.Customer.Apply(request);
        }

        public void Apply(AccountChangeExemptFromDeviceLimitRequest request)
        {
            this.ExemptFromDeviceLimit = request.ExemptFromDeviceLimit;
        }

        public void Apply(AccountChangeMasterClientIdRequest request)
        {
            this.MasterClientId = request.MasterClientId;
        }

        public void Apply(AccountChangeLicenseRequest request)
        {
            this.License.Apply(request);
        }

        public void Apply(AccountChangeLanguageIdRequest request)
        {
            this.Settings.Apply(request);
        }
    }
}
