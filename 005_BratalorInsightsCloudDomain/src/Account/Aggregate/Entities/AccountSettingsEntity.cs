/*
 * Holds an account's settings and applies change requests to them. The model constructor fills
 * every part: the optional compass and advanced-food settings become value objects or stay null,
 * the language falls back to "en", distributors are wrapped as entities, and a communication
 * preference is always set, built from an empty model when none is given. Each Apply overload
 * replaces one part. The property setters hold the rules, so the constructor and the requests
 * share the same checks.
 */
using System;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{
    using System.Linq;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Account.Models;
    using Bratalor.Insights.Cloud.Domain.Common.Validators;

    public class AccountSettingsEntity
    {
        private string affiliateLink;

        private string languageId;

        private IEnumerable<AccountSettingsDistributorEntity> distributors;

        /// <summary>
        /// Sets the same defaults the model constructor falls back to, language "en" and a
        /// communication preference built from an empty model, so an instance made here still has
        /// both non-null.
        /// </summary>
        private AccountSettingsEntity() 
        {
            LanguageId = "en";
            CommunicationPreference = new AccountSettingsCommunicationPreferenceValueObject(new AccountSettingsCommunicationPreferenceModel());
        }

        public AccountSettingsEntity(AccountSettingsModel model)
        {
            AffiliateLink = model.AffiliateLink;
            Compass = model.Compass == null ? null : new AccountSettingsCompassValueObject(model.Compass);
            AdvancedFood = model.AdvancedFood == null ? null : new AccountSettingsAdvancedFoodValueObject(model.AdvancedFood);
            LanguageId = model.LanguageId ?? "en";
            // Select is lazy, but the Distributors setter calls ToList, so each distributor entity
            // is built and checked here, once.
            Distributors = model.Distributors?.Select(d => new AccountSettingsDistributorEntity(d));
            TimeZoneId = model.TimeZoneId;
            CommunicationPreference = model.CommunicationPreference == null ? new AccountSettingsCommunicationPreferenceValueObject(new AccountSettingsCommunicationPreferenceModel()) : new AccountSettingsCommunicationPreferenceValueObject(model.CommunicationPreference);
        }

        public string LanguageId
        {
            get
            {
                return languageId;
            }
            set
            {
                RequiredStringValidator.Validate(value, nameof(LanguageId));
                languageId = value;
            }
        }

        public string TimeZoneId { get; set; }

        public string AffiliateLink
        {
            get
            {
                return affiliateLink;
            }
            set
            {
                // Null or empty clears the link; any other value is stored in the form
                // UrlValidator returns.
                this.affiliateLink = string.IsNullOrEmpty(value) ? null : UrlValidator.NormalizeAndValidate(value, nameof(AffiliateLink));
            }
        }

        public AccountSettingsCompassValueObject Compass { get; private set; }

        public AccountSettingsAdvancedFoodValueObject AdvancedFood { get; private set; }

        public IEnumerable<AccountSettingsDistributorEntity> Distributors 
        {
            get
            {
                return distributors;
            }
            set
            {
                // Turning the sequence into a list first means the lazy Select from the
                // constructor or Apply runs only once, and the checks below count the same list
                // that gets stored.
                value = value?.ToList();
                if(value == null  || !value.Any())
                {
                    distributors = null;
                    return;
                }

                // Uniqueness is by Id only, so two distributors with Id "d1" throw even when their
                // other fields differ.
                if(value.Select(d => d.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Distributors must have unique ids");
                }

                distributors = value;
            }
        }

        public AccountSettingsCommunicationPreferenceValueObject CommunicationPreference { get; private set; }

        public void Apply(AccountChangeCompassSettingsRequest request)
        {
            Compass = request.CompassSettings == null ? null : new AccountSettingsCompassValueObject(request.CompassSettings);
        }

        public void Apply(AccountChangeAdvancedFoodSettingsRequest request)
        {
            AdvancedFood = request.AdvancedFoodSettings == null ? null : new AccountSettingsAdvancedFoodValueObject(request.AdvancedFoodSettings);
        }

        public void Apply(AccountChangeAffiliateLinkRequest request)
        {
            AffiliateLink = request.AffiliateLink;
        }

        public void Apply(AccountChangeLanguageIdRequest request)
        {
            LanguageId = request.LanguageId;
        }

        public void Apply(AccountChangeTimeZoneIdRequest request)
        {
            // Unlike the TimeZoneId setter, this path requires a value, so a change request cannot
            // clear the time zone, while the model constructor can leave it null.
            RequiredStringValidator.Validate(request.TimeZoneId, nameof(request.TimeZoneId));
            TimeZoneId = request.TimeZoneId;
        }

        public void Apply(AccountChangeDistributorSettingsRequest request)
        {
            Distributors = request.Distributors?.Select(d => new AccountSettingsDistributorEntity(d));
        }

        public void Apply(AccountChangeCommunicationPreferenceRequest request)
        {
            // There is no null fallback here, unlike in the constructor; the request's preference
            // goes straight to the value object.
            CommunicationPreference = new AccountSettingsCommunicationPreferenceValueObject(request.CommunicationPreference);
        }
    }
}
