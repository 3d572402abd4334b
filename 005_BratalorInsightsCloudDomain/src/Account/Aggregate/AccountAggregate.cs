/*
 * Holds an account's state and enforces its rules as one aggregate, where every change arrives as
 * a request object passed to an Apply overload. The constructor builds the full state from a
 * create request, then checks program requirements and distributor consistency. License changes,
 * compass settings changes and business profile changes all pass through the same distributor
 * check, so that BusinessProfile.DistributorInfo either is null or matches
 * Settings.Compass.DistributorId. Settings, terms and remote accounts are held as child entities,
 * and many requests are simply forwarded to them. Property setters do the per-field validation, so
 * each assignment can throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate
{
    public class AccountAggregate : IAggregate
    {
        private string id;
        private string name;
        private AccountMasterClientInfoValueObject masterClientInfo;
        private string userId;
        private AccountTermsAndConditionsEntity termsAndConditions;
        private AccountSettingsEntity settings;
        private AccountLicenseValueObject license;
        private string referralCode;

        /// <summary>
        /// Sets defaults for objects built without a create request: fresh terms, a referral code
        /// that passes the ReferralCode rules, and professional products shown.
        /// </summary>
        private AccountAggregate()
        {
            TermsAndConditions = new AccountTermsAndConditionsEntity();
            ReferralCode = "referralcode";
            ShowProfessionalProducts = true;
        }

        [Identifier("Accounts")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string CustomerId { get; private set; }

        public string UserId
        {
            get => userId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(UserId));
                userId = value;
            }
        }

        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        public AccountMasterClientInfoValueObject MasterClientInfo
        {
            get => masterClientInfo;
            // Rejects null, so after construction or Apply(AccountChangeMasterClientInfoRequest) a
            // null model in the request throws ArgumentNullException here rather than being
            // stored.
            set => masterClientInfo = value ?? throw new ArgumentNullException(nameof(MasterClientInfo));
        }

        public AccountLicenseValueObject License
        {
            get => license;
            // A null License throws, so License is non-null once the constructor finishes and
            // ValidateRequiredSettingForPrograms can read it directly.
            set => license = value ?? throw new ArgumentNullException(nameof(License));
        }

        public AccountTermsAndConditionsEntity TermsAndConditions
        {
            get => termsAndConditions;
            set => termsAndConditions = value ?? throw new ArgumentNullException(nameof(TermsAndConditions));
        }

        public AccountSettingsEntity Settings
        {
            get => settings;
            // A null Settings throws, so the forwarding Apply methods can call Settings.Apply
            // without a null check.
            private set => settings = value ?? throw new ArgumentNullException(nameof(Settings));
        }

        public AccountBusinessProfileValueObject BusinessProfile { get; private set; }

        public IEnumerable<AccountRemoteAccountEntity> RemoteAccounts { get; private set; }

        public AccountProReferredByEntity ProReferredBy { get; private set; }

        public string ReferralCode
        {
            get => referralCode;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ReferralCode));
                // The pattern accepts only lower-case ASCII letters and digits, so "abc123" passes
                // and "Abc" or "a-b" throws.
                var regex = new Regex(@"^[a-z0-9]*$");
                if (!regex.IsMatch(value))
                {
                    throw new ArgumentException("ReferralCode cannot be have characters other than lower case letters and numbers");
                }

                // The length is checked after the pattern, so a 21-character lower-case code fails
                // here with the length message.
                if (value.Length > 20)
                {
                    throw new ArgumentException("ReferralCode cannot be longer than 20 characters");
                }
                referralCode = value;
            }
        }

        public string RegistrationId { get; private set; }

        public bool ShowProfessionalProducts { get; private set; }

        public AccountAggregate(AccountIdentifier identifier, AccountCreateForAggregateRequest request)
        {
            // Assigns the field directly, so the Id setter's required-string check is not applied
            // to the identifier.
            id = identifier.Id;
            CustomerId = request?.CustomerId;
            UserId = request.UserId;
            MasterClientInfo = request.MasterClientInfo == null ? null : new AccountMasterClientInfoValueObject(request.MasterClientInfo);
            // Must follow MasterClientInfo, because the account name is always copied from the
            // master client's name.
            Name = MasterClientInfo.Name;
            License = request.License == null ? null : new AccountLicenseValueObject(request.License);
            // Replaces the default terms with an empty entity so that only the request's
            // agreement, when present, is recorded.
            TermsAndConditions = new AccountTermsAndConditionsEntity();
            if (request.Agreement != null)
            {
                TermsAndConditions.Apply(new AccountAddTermsAndConditionsAgreementForAggregateRequest
                {
                    Agreement = request.Agreement
                });
            }
            Settings = request.Settings == null ? null : new AccountSettingsEntity(request.Settings);
            ReferralCode = request.ReferralCode;
            RegistrationId = request.RegistrationId;
            // True if any licensed addon is professional, whatever the request says; otherwise the
            // request's flag decides.
            ShowProfessionalProducts = License?.Addons?.Any(a => a.IsProfessional) == true || request.ShowProfessionalProducts;
            // Runs after License and Settings are set, because it reads both and may add default
            // advanced food settings.
            ValidateRequiredSettingForPrograms();
            // BusinessProfile is never set by this constructor, so this call returns at its first
            // check.
            ClearBusinessProfileDistributorInfoIfDistributorDoesNotMatchSettings();
        }

        /// <summary>
        /// Collects the program IDs of all addons into a set, ignoring addons with null or empty
        /// ProgramIds. A "compass" program needs a compass distributor ID, otherwise it throws; an
        /// "advancedfood" program gets empty advanced food settings if none exist.
        /// </summary>
        private void ValidateRequiredSettingForPrograms()
        {
            var programOfferings = new HashSet<string>(License.Addons.Where(a => (a.ProgramIds != null) && a.ProgramIds.Any()).SelectMany(a => a.ProgramIds).ToList());

            if (programOfferings.Contains("compass"))
            {
                if (Settings.Compass?.DistributorId == null)
                {
                    throw new InvalidOperationException("Cannot add a Compass Addon without a DistributorId");
                }
            }

            if (programOfferings.Contains("advancedfood"))
            {
                if (Settings.AdvancedFood == null)
                {
                    Settings.Apply(new AccountChangeAdvancedFoodSettingsRequest
                    {
                        AdvancedFoodSettings = new AccountSettingsAdvancedFoodModel()
                    });
                }
            }
        }

        public void Apply(AccountChangeMasterClientInfoRequest request)
        {
            MasterClientInfo = request.MasterClientInfo == null ? null : new AccountMasterClientInfoValueObject(request.MasterClientInfo);
            Name = MasterClientInfo.Name;
        }

        public void Apply(AccountChangeProReferredByRequest request)
        {
            ProReferredBy = request.ProReferredBy == null ? null : new AccountProReferredByEntity(request.ProReferredBy);
        }

        public void Apply(AccountChangeLicenseForAggregateRequest request)
        {
            // The new license is stored before the settings step and validation below run.
            License = new AccountLicenseValueObject(request.License);
            // When IgnoreCompassSettings is set, the existing compass settings stay and are only
            // checked by the program validation.
            if (!request.IgnoreCompassSettings)
            {
                Settings.Apply(new AccountChangeCompassSettingsRequest
                {
                    CompassSettings = request.CompassSettings
                });
                ClearBusinessProfileDistributorInfoIfDistributorDoesNotMatchSettings();
            }

            ValidateRequiredSettingForPrograms();
            // Can only switch professional products on, never off, so a license that drops
            // professional addons leaves the flag as it was.
            UpdateShowProfessionalProductsBaseOnLicense();
        }

        public void Apply(AccountChangeCustomerIdRequest request)
        {
            CustomerId = request.CustomerId;
        }

        public void Apply(AccountChangeReferralCodeRequest request)
        {
            // Checked here and again by the ReferralCode setter, which also applies the pattern
            // and length rules.
            RequiredStringValidator.Validate(request.ReferralCode, nameof(request.ReferralCode));
            ReferralCode = request.ReferralCode;
        }

        public void Apply(AccountAddTermsAndConditionsAgreementForAggregateRequest request)
        {
            TermsAndConditions.Apply(request);
        }

        public void Apply(AccountChangeCompassSettingsRequest request)
        {
            Settings.Apply(request);
            ClearBusinessProfileDistributorInfoIfDistributorDoesNotMatchSettings();
        }

        /// <summary>
        /// Drops distributor info that no longer matches the compass settings. For example, a
        /// profile distributor "d1" with compass distributor "d2" is cleared, and so is "d1" with
        /// no compass settings, because "d1" does not equal null.
        /// </summary>
        private void ClearBusinessProfileDistributorInfoIfDistributorDoesNotMatchSettings()
        {
            if (BusinessProfile?.DistributorInfo == null) {
                return;
            }
            if (BusinessProfile.DistributorInfo.DistributorId == Settings?.Compass?.DistributorId) {
                return;
            }
            BusinessProfile.ClearDistributorInfo();
        }

        public void Apply(AccountChangeAdvancedFoodSettingsRequest request)
        {
            Settings.Apply(request);
        }

        /// <summary>
        /// Turns the flag on when the license has a professional addon and leaves it unchanged
        /// otherwise.
        /// </summary>
        private void UpdateShowProfessionalProductsBaseOnLicense()
        {
            if (License != null)
            {
                if (!ShowProfessionalProducts)
                {
                    if (License.Addons.Any(a => a.IsProfessional))
                    {
                        ShowProfessionalProducts = true;
                    }
                }
            }
        }

        public void Apply(AccountChangeShowProfessionalProductsRequest request)
        {
            // A request for the current value returns early, even when professional addons exist.
            if (ShowProfessionalProducts == request.ShowProfessionalProducts)
            {
                return;
            }
            if (License != null)
            {
                // Switching off is refused while any licensed addon is professional; switching on
                // is always allowed.
                if (!request.ShowProfessionalProducts)
                {
                    if (License.Addons.Any(a => a.IsProfessional))
                    {
                        throw new InvalidOperationException("Cannot set ShowProfessionalProducts to false if the account has professional addons.");
                    }
                }
            }
            ShowProfessionalProducts = request.ShowProfessionalProducts;
        }

        public void Apply(AccountChangeAffiliateLinkRequest request)
        {
            Settings.Apply(request);
        }

        public void Apply(AccountChangeBusinessProfileRequest request)
        {
            // Only a supplied distributor ID is checked, so a profile with no distributor info, or
            // a null profile, is always accepted.
            if (request.BusinessProfile?.DistributorInfo?.DistributorId != null)
            {
                if (request.BusinessProfile.DistributorInfo.DistributorId != Settings?.Compass?.DistributorId)
                {
                    throw new InvalidOperationException("BusinessProfile.DistributorInfo.DistributorId must match Settings.Compass.DistributorId or DistributorInfo must be null");
                }
            }
            // Replaces the whole profile; a null request profile clears it.
            BusinessProfile = request.BusinessProfile == null ? null : new AccountBusinessProfileValueObject(request.BusinessProfile);
        }

        public void Apply(AccountChangeLanguageIdRequest request)
        {
            Settings.Apply(request);
        }

        public void Apply(AccountChangeTimeZoneIdRequest request)
        {
            Settings.Apply(request);
        }

        public void Apply(AccountChangeCommunicationPreferenceRequest request)
        {
            Settings.Apply(request);
        }

        public void Apply(AccountChangeDistributorSettingsRequest request)
        {
            Settings.Apply(request);
        }

        public void Apply(AccountAddRemoteAccountRequest request)
        {
            RequiredStringValidator.Validate(request.Id, nameof(request.Id));
            // Builds a new list from the current accounts and assigns it to RemoteAccounts at the
            // end, so a duplicate ID throws before anything changes.
            var allRemoteAccounts = new List<AccountRemoteAccountEntity>();
            if (RemoteAccounts != null && RemoteAccounts.Any())
            {
                allRemoteAccounts.AddRange(RemoteAccounts);
            }
            // Remote account IDs must be unique within the account; matching is ordinal string
            // equality.
            if (allRemoteAccounts.Any(i => i.Id == request.Id))
            {
                throw new ObjectAlreadyExistsException($"Remote Account {request.Id} already exist in account {this.Id}");
            }
            allRemoteAccounts.Add(new AccountRemoteAccountEntity(request));
            RemoteAccounts = allRemoteAccounts;
        }

        public void Apply(AccountChangeRemoteAccountArchivedRequest request)
        {
            RequiredStringValidator.Validate(request.Id, nameof(request.Id));
            var allRemoteAccounts = new List<AccountRemoteAccountEntity>();
            if (RemoteAccounts != null && RemoteAccounts.Any())
            {
                allRemoteAccounts.AddRange(RemoteAccounts);
            }

            // SingleOrDefault relies on the uniqueness kept by the add method; more than one match
            // would make it throw.
            var remote = allRemoteAccounts.SingleOrDefault(i => i.Id == request.Id);
            if (remote == null)
            {
                throw new ObjectNotFoundException($"Remote Account {request.Id} not found in account {this.Id}");
            }

            // Changes the found entity in place; the RemoteAccounts collection itself is not
            // reassigned.
            remote.Apply(new AccountRemoteAccountChangeArchivedRequest
            {
                Archived = request.Archived
            });
        }
    }
}
