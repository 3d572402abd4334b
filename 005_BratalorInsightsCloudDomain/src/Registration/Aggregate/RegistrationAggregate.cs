/*
 * Holds the state of one registration and enforces when it may change. Public Apply overloads edit
 * account info, language and agreement while the registration is incomplete and not in
 * mid-processing. The internal overloads drive processing by delegating to a
 * RegistrationProcessInfoEntity, which owns the step-by-step status. The aggregate's own Status
 * flips to Complete only when that entity reports Completed, after which the guarded edits and
 * further processing throw, and processing may begin only once both AccountInfo and Agreement are
 * set.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Registration.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Registration.Commands;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Aggregate
{
    public class RegistrationAggregate : IAggregate
    {
        #region Fields

        /// <summary>
        /// Backing fields let the Id and LanguageId setters validate each assignment made through
        /// the properties.
        /// </summary>
        private string id;
        private string languageId;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the field rather than the property, so the "en" default skips the validator;
        /// CommunicationPreference starts from a default-constructed model.
        /// </summary>
        private RegistrationAggregate()
        {
            this.languageId = "en";
            this.CommunicationPreference = new AccountSettingsCommunicationPreferenceValueObject(new Account.Models.AccountSettingsCommunicationPreferenceModel());
        }

        /// <summary>
        /// Id and LanguageId go through their validating setters here, while TimeZoneId may stay
        /// null.
        /// </summary>
        public RegistrationAggregate(RegistrationIdentifier identifier, RegistrationCreateForAggregateRequest request)
        {
            this.Id = identifier.Id;
            // Every new registration starts Incomplete, and only UpdateStatusBasedOnProcessStatus
            // changes Status after this.
            this.Status = RegistrationStatusEnum.Incomplete;

            this.LanguageId = request.LanguageId;
            this.TimeZoneId = request.TimeZoneId == null ? null : request.TimeZoneId;

            this.CommunicationPreference = new AccountSettingsCommunicationPreferenceValueObject(new Account.Models.AccountSettingsCommunicationPreferenceModel());
        }


        #endregion

        #region Properties

        [Identifier("Registrations")]
        public string Id
        {
            get => id;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));

                id = value;
            }
        }

        public RegistrationStatusEnum Status { get; private set; }

        public RegistrationAccountInfoValueObject AccountInfo { get; private set; }

        public string LanguageId
        {
            get => languageId;

            set
            {
                RequiredStringValidator.Validate(value, nameof(this.LanguageId));

                languageId = value;
            }
        }

        public AccountSettingsCommunicationPreferenceValueObject CommunicationPreference { get; set; }

        public string VerifiedText { get; set; }

        public string TimeZoneId { get; set; }

        public AccountTermsAndConditionsAgreementValueObject Agreement { get; private set; }

        /// <summary>
        /// Null until the first Process request; the internal Apply overloads that follow read it
        /// without a null check, so they require that request to have come first.
        /// </summary>
        public RegistrationProcessInfoEntity ProcessInfo { get; private set; }

        #endregion

        #region Apply

        public void Apply(RegistrationChangeAccountInfoForAggregateRequest request)
        {
            if (this.Status == RegistrationStatusEnum.Complete)
            {
                throw new InvalidOperationException("Cannot change account info if the registation is completed.");
            }

            // The same two guards open each public Apply: no edits after Complete, and none while
            // a run is Processing; runs in Waiting or Error still allow edits.
            if (ProcessInfo != null && ProcessInfo.Status == RegistrationProcessInfoStatusEnum.Processing)
            {
                throw new InvalidOperationException("Cannot change account info while processing the registation.");
            }

            // A null AccountInfo clears the value, which then blocks processing until account info
            // is set again.
            this.AccountInfo = request.AccountInfo == null ? null : new RegistrationAccountInfoValueObject(request.AccountInfo);
        }

        public void Apply(RegistrationChangeLanguageIdForAggregateRequest request)
        {
            if (this.Status == RegistrationStatusEnum.Complete)
            {
                throw new InvalidOperationException("Cannot change language id if the registation is completed.");
            }

            if (ProcessInfo != null && ProcessInfo.Status == RegistrationProcessInfoStatusEnum.Processing)
            {
                throw new InvalidOperationException("Cannot change language id while processing the registation.");
            }

            this.LanguageId = request.LanguageId;
        }

        public void Apply(RegistrationAgreeToAgreementForAggregateRequest request)
        {
            if (this.Status == RegistrationStatusEnum.Complete)
            {
                throw new InvalidOperationException("Cannot agree to agreement if the registation is completed.");
            }

            if (ProcessInfo != null && ProcessInfo.Status == RegistrationProcessInfoStatusEnum.Processing)
            {
                throw new InvalidOperationException("Cannot agree to agreement while processing the registation.");
            }

            this.Agreement = new AccountTermsAndConditionsAgreementValueObject(request.Agreement);
        }

        internal void Apply(RegistrationProcessInfoProcessRequest request)
        {
            if (this.Status == RegistrationStatusEnum.Complete)
            {
                throw new InvalidOperationException("Cannot process the registation if the registation is completed.");
            }

            // Both prerequisites are checked before ProcessInfo is touched, so a rejected request
            // leaves the run state unchanged.
            if(AccountInfo == null)
            {
                throw new InvalidOperationException("Cannot process the registation if AccountInfo is null.");
            }
            if (Agreement == null)
            {
                throw new InvalidOperationException("Cannot process the registation if Agreement is null.");
            }

            // The first request creates the run in Waiting; later ones go through the entity's
            // retry rule, which accepts only a run in Error.
            if (ProcessInfo == null)
            {
                ProcessInfo = new RegistrationProcessInfoEntity(request);
            }
            else
            {
                ProcessInfo.Apply(request);
            }
        }

        internal void Apply(RegistrationProcessInfoStartProcessingRequest request)
        {
            ProcessInfo.Apply(request);
        }

        internal void Apply(RegistrationProcessInfoErrorRequest request)
        {
            ProcessInfo.Apply(request);
        }

        internal void Apply(RegistrationProcessInfoLicenseCreatedRequest request)
        {
            ProcessInfo.Apply(request);

            // After a license is recorded the run is still Processing, so this call leaves Status
            // unchanged; Status changes only after the account-created step.
            UpdateStatusBasedOnProcessStatus();
        }

        internal void Apply(RegistrationProcessInfoAccountCreatedRequest request)
        {
            ProcessInfo.Apply(request);

            UpdateStatusBasedOnProcessStatus();
        }

        private void UpdateStatusBasedOnProcessStatus()
        {
            // Other process states leave Status as it is, and nothing here moves it back to
            // Incomplete.
            if (ProcessInfo.Status == RegistrationProcessInfoStatusEnum.Completed)
            {
                Status = RegistrationStatusEnum.Complete;
            }
        }

        /// <summary>
        /// This overload and the next two skip the Complete and Processing guards, so they can
        /// change a completed registration.
        /// </summary>
        internal void Apply(RegistrationChangeCommunicationPreferenceRequest request)
        {
            this.CommunicationPreference = new AccountSettingsCommunicationPreferenceValueObject(request.CommunicationPreference);
        }

        internal void Apply(RegistrationUpdateVerifiedTextAggregateRequest request)
        {
            RequiredStringValidator.Validate(request.VerifiedText, nameof(request.VerifiedText));
            this.VerifiedText = request.VerifiedText;
        }

        internal void Apply(RegistrationChangeTimeZoneIdRequest request)
        {
            RequiredStringValidator.Validate(request.TimeZoneId, nameof(request.TimeZoneId));
            this.TimeZoneId = request.TimeZoneId;
        }



        #endregion
    }
}
