/*
 * Manages the lifecycle of a registration aggregate, from creation through account-info, language,
 * time-zone, communication-preference, text-verification and agreement changes, to processing the
 * registration into an account. Each update handler checks the command, loads the aggregate by
 * identifier, applies an aggregate-level request to it, and persists it through the registration
 * repository, which returns the resulting model. Processing has two steps.
 * RegistrationProcessRequest marks the registration for processing and can enqueue a
 * RegistrationRunProcessRequest carrying the fresh ETag. The run step creates the account, sends
 * two templated emails and records any failure on the aggregate instead of throwing. User ids come
 * from an explicit id or from a newly created user keyed by email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Exceptions;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Exceptions;
using Bratalor.Insights.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Registration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Registration.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Queries;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextVerification;
using Bratalor.Insights.Cloud.Domain.User.Commands;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands 
{
    /// <summary>
    /// Handles each registration command type through its own HandleAsync overload. Instances keep
    /// no per-request state beyond the injected collaborators.
    /// </summary>
    public class RegistrationCommandHandler : IRegistrationCommandHandler 
    {
        private readonly IAccountCommandHandler accountCommandHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IPandaDocConfiguration pandaDocConfiguration;
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IEmailer emailer;
        private readonly IAccountEmailCommandHandler accountEmailCommandHandler;
        private readonly ICdnConfiguration cdnConfiguration;
        private readonly IPhoneValidator phoneValidator;
        /// <summary>
        /// Only used by the process handler, to queue the follow-up run-process command when the
        /// request asks for it.
        /// </summary>
        private readonly IRegistrationCommandEnqueuer registrationCommandEnqueuer;
        private readonly IRegistrationQueryHandler registrationQueryHandler;
        private readonly IRegistrationRepository registrationRepository;
        /// <summary>
        /// Taken as a concrete class rather than an interface. It normalizes an address in place
        /// and runs asynchronously.
        /// </summary>
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader;
        private readonly IUserCommandHandler userCommandHandler;
        private readonly IUserReader userReader;
        /// <summary>
        /// Validates IANA time-zone ids in the create and change-time-zone handlers.
        /// </summary>
        private readonly IIANATimeZones ianaTimeZones;

        /// <summary>
        /// Stores every collaborator unchanged. No null checks are done here, so a missing
        /// dependency only surfaces when a handler first uses it.
        /// </summary>
        public RegistrationCommandHandler(
            IRegistrationRepository registrationRepository,
            IRegistrationQueryHandler registrationQueryHandler,
            IUserCommandHandler userCommandHandler,
            IUserReader userReader,
            StreetAddressValidator streetAddressValidator,
            IRegistrationCommandEnqueuer registrationCommandEnqueuer,
            IAccountCommandHandler accountCommandHandler,
            IPhoneValidator phoneValidator,
            IAccountQueryHandler accountQueryHandler,
            ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader,
            ILanguageQueryHandler languageQueryHandler,
            IPandaDocConfiguration pandaDocConfiguration,
            ICustomerPortalConfiguration customerPortalConfiguration,
            IEmailTemplateCommandHandler emailTemplateCommandHandler,
            IEmailer emailer,
            IAccountEmailCommandHandler accountEmailCommandHandler,
            ICdnConfiguration cdnConfiguration,
            IIANATimeZones ianaTimeZones) 
        {
            this.registrationRepository = registrationRepository;
            this.registrationQueryHandler = registrationQueryHandler;
            this.userCommandHandler = userCommandHandler;
            this.userReader = userReader;
            this.streetAddressValidator = streetAddressValidator;
            this.registrationCommandEnqueuer = registrationCommandEnqueuer;
            this.accountCommandHandler = accountCommandHandler;
            this.phoneValidator = phoneValidator;
            this.accountQueryHandler = accountQueryHandler;
            this.termsAndConditionsAgreementReader = termsAndConditionsAgreementReader;
            this.languageQueryHandler = languageQueryHandler;
            this.pandaDocConfiguration = pandaDocConfiguration;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.accountEmailCommandHandler = accountEmailCommandHandler;
            this.cdnConfiguration = cdnConfiguration;
            this.ianaTimeZones = ianaTimeZones;
        }

        /// <summary>
        /// Creates a new registration with a fresh id. Only language and time zone are set at
        /// creation. Account info, agreement and communication preference are supplied later by the
        /// change handlers.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The time zone is optional at creation, so null or empty skips validation and is
            // passed to the aggregate as is. The run step later requires it to be non-empty.
            if (!string.IsNullOrEmpty(command.Request.TimeZoneId))
            {
                this.ianaTimeZones.ValidateId(command.Request.TimeZoneId);
            }

            RegistrationCreateForAggregateRequest aggregateCreateRequest = new RegistrationCreateForAggregateRequest
            {
                LanguageId = command.Request.LanguageId,
                TimeZoneId = command.Request.TimeZoneId
            };
            // A missing language falls back to "en" without the published-language check. Any
            // language the caller supplies must be published.
            if (string.IsNullOrEmpty(aggregateCreateRequest.LanguageId))
            {
                aggregateCreateRequest.LanguageId = "en";
            }
            else
            {
                await this.ValidateLanguageAsync(aggregateCreateRequest.LanguageId, cancellationToken).ConfigureAwait(false);
            }

            // Overwrites the caller's identifier with a new id, so the command object passed in
            // carries the generated id once this returns.
            command.Identifier.Id = GuidId.GetNewId();

            RegistrationAggregate registrationAggregate = new RegistrationAggregate(command.Identifier, aggregateCreateRequest);

            // The repository receives both the aggregate and the original request; the model it
            // returns is what this handler returns.
            return await this.registrationRepository.InsertAsync(registrationAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rejects an empty id before querying, then loads the language by id. Only a language
        /// flagged Published passes.
        /// </summary>
        private async Task ValidateLanguageAsync(string languageId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(languageId, nameof(languageId));
            var language = await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = languageId }, cancellationToken).ConfigureAwait(false);
            if (!language.Published)
            {
                throw new InvalidOperationException("Cannot set language id to an a non-published language");
            }
        }

        /// <summary>
        /// Sets who the registrant is and which login user the registration points to. Exactly one
        /// of UserId (link an existing id) or Password (create a new user for the contact email)
        /// must be supplied. Contact data is normalized before the aggregate is touched.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeAccountInfoRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Every update handler requires the ETag the caller last saw before loading the
            // aggregate.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            // Empty strings are folded to null so the exactly-one rule below treats "" as absent.
            // For example, UserId "" with Password "secret1!" becomes UserId null, and the
            // password path is taken.
            if (command.Request.UserId == string.Empty)
            {
                command.Request.UserId = null;
            }

            if (command.Request.Password == string.Empty)
            {
                command.Request.Password = null;
            }

            // Both present is rejected here and both absent on the next check, leaving exactly one
            // for the rest of the method.
            if (command.Request.UserId != null && command.Request.Password != null)
            {
                throw new InvalidOperationException("UserId and Password cannot be used together");
            }

            if (command.Request.UserId == null && command.Request.Password == null)
            {
                throw new InvalidOperationException("UserId and Password must provided one");
            }

            // The password is checked up front so a bad password fails before any lookup.
            // CreateUserAsync checks it again when a user is actually created.
            if (command.Request.Password != null)
            {
                PasswordValidator.Validate(command.Request.Password);
            }

            // Phone and email are replaced with their normalized forms, so the values stored and
            // compared below are the normalized ones rather than the raw input.
            command.Request.ContactInfo.Phone = this.phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, nameof(command.Request.ContactInfo.Email));

            // The address is optional; when present it is normalized in place on the request
            // object, which the aggregate request then references.
            if (command.Request.ContactInfo.Address != null) 
            {
                await this.streetAddressValidator.NormalizeAndValidateAsync(command.Request.ContactInfo.Address, cancellationToken).ConfigureAwait(false);
            }

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);                  

            // Captured before Apply so the existing user id and email can be compared against the
            // new request. Both are null when no account info has been set yet.
            string oldUserId = registrationAggregateWithMetadata.Aggregate.AccountInfo?.UserId;
            string oldEmail = registrationAggregateWithMetadata.Aggregate.AccountInfo?.ContactInfo?.Email;

            // This first Apply runs against the loaded aggregate before any user lookup or
            // creation, using a fixed literal for UserId. Its in-memory result is discarded when
            // the aggregate is reloaded below.
            RegistrationChangeAccountInfoForAggregateRequest aggregateChangeRequest = new RegistrationChangeAccountInfoForAggregateRequest
            {
                AccountInfo = new RegistrationAccountInfoModel
                {
                    ContactInfo = command.Request.ContactInfo,
                    Name = command.Request.PersonInfo?.Name?.ToShort(),
                    PersonInfo = command.Request.PersonInfo,
                    UserId = "UserId",
                    ShowProfessionalProducts = command.Request.ShowProfessionalProducts
                }
            };

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateChangeRequest);

            string userId;
            // An already-linked user is kept when the email is unchanged and no explicit UserId is
            // given. Example: old user "u1" with email a@x, a new request with email a@x and a
            // password keeps "u1" and creates no new user. Changing the email to b@x goes through
            // GetUserIdAsync.
            if (oldUserId != null && oldEmail == command.Request.ContactInfo.Email && command.Request.UserId == null)
            {
                userId = oldUserId;
            }
            else
            {
                // May create a new user, or throw if the id or email is already taken. Either
                // failure happens before anything is persisted for this registration.
                userId = await this.GetUserIdAsync(command.Request, cancellationToken).ConfigureAwait(false);
            }

            // reload the aggregate since we potentially created a user so the eTag is outdated
            registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Rebuilt with the resolved user id and applied to the freshly loaded aggregate, so
            // the update below carries the current ETag.
            aggregateChangeRequest = new RegistrationChangeAccountInfoForAggregateRequest
            {
                AccountInfo = new RegistrationAccountInfoModel
                {
                    ContactInfo = command.Request.ContactInfo,
                    Name = command.Request.PersonInfo?.Name?.ToShort(),
                    PersonInfo = command.Request.PersonInfo,
                    UserId = userId,
                    ShowProfessionalProducts = command.Request.ShowProfessionalProducts
                }
            };

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateChangeRequest);

            // Persists the aggregate request rather than command.Request, so the stored change
            // includes the resolved user id and never the password.
            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, aggregateChangeRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Changes the registration language. Unlike creation there is no default, so an empty or
        /// unpublished language id is rejected.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeLanguageIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Runs after the aggregate is loaded but before anything is applied, so an invalid
            // language leaves the registration unchanged.
            await this.ValidateLanguageAsync(command.Request.LanguageId, cancellationToken).ConfigureAwait(false);

            RegistrationChangeLanguageIdForAggregateRequest aggregateRequest = new RegistrationChangeLanguageIdForAggregateRequest
            {
                LanguageId = command.Request.LanguageId
            };

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores how the registrant wants to be contacted. For the Text method the number is
        /// normalized to E.164 and limited to US or Canadian numbers; other methods are applied
        /// unchanged.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeCommunicationPreferenceRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            if (command.Request.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                command.Request.CommunicationPreference.Text = this.phoneValidator.NormalizeAndValidateE164(command.Request.CommunicationPreference.Text);
                // Checked after normalization, so the country is judged from the E.164 form that
                // is also the value stored.
                this.phoneValidator.ValidateCountry(command.Request.CommunicationPreference.Text, new string[] { "US", "CA" });                
            }

            // The request itself is applied. For Text it already holds the normalized number,
            // which a later verification compares against.
            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Confirms the text-message code for the number already saved as the communication
        /// preference. The number comes from the stored registration, not from this request, so the
        /// code can only verify that saved number.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationVerifyTextRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Reads the stored registration through the query handler to get the saved preference.
            // The aggregate is loaded separately below for the update.
            RegistrationModel registration = await this.registrationQueryHandler.HandleAsync(new RegistrationGetByIdQuery { Id = command.Identifier.Id }).ConfigureAwait(false);
            if (registration.CommunicationPreference.Method != AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                throw new InvalidOperationException("Cannot verify text when the method is not text.");
            }

            // A Text preference with an empty number cannot be verified, so it fails before the
            // code check.
            RequiredStringValidator.Validate(registration.CommunicationPreference.Text, nameof(registration.CommunicationPreference.Text));


            // Checks the code against the stored number and the configured secret. Nothing below
            // runs, and nothing is written, unless this call returns without throwing.
            TextVerificationCodeCalculator.ValidateVerificationToken(
                new TextVerificationVerifyCodeRequest
                {
                    Text = registration.CommunicationPreference.Text,
                    VerificationCode = command.Request.TextVerificationCode
                }, this.customerPortalConfiguration.TextVerificationSecret);            

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Records the verified number. The run step later requires this value to equal the
            // current preference text, so changing the preference after verifying calls for a new
            // verification.
            RegistrationUpdateVerifiedTextAggregateRequest updateVerifiedTextRequest = new RegistrationUpdateVerifiedTextAggregateRequest()
            {
                VerifiedText = registration.CommunicationPreference.Text
            };
            registrationAggregateWithMetadata.Aggregate.Apply(updateVerifiedTextRequest);

            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Changes the time zone. Unlike creation, the id is validated unconditionally, so an empty
        /// id is passed to the validator here rather than skipped.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationChangeTimeZoneIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            this.ianaTimeZones.ValidateId(command.Request.TimeZoneId);

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Records the registrant's agreement to the terms. The template version and timestamp are
        /// set here, not taken from the request; the document id and IP address come from the
        /// request.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationAgreeToAgreementRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Version is the configured template version at the moment of handling, and Date is
            // the current UTC time, so replaying the same request later records a different date
            // and possibly a different version.
            RegistrationAgreeToAgreementForAggregateRequest aggregateRequest = new RegistrationAgreeToAgreementForAggregateRequest
            {
                Agreement = new AccountTermsAndConditionsAgreementModel
                {
                    PandaDocDocumentId = command.Request.PandaDocDocumentId,
                    Version = this.pandaDocConfiguration.TemplateVersion,
                    Date = DateTime.UtcNow,
                    IPAddress = command.Request.IPAddress
                }
            };

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            return await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Marks the registration for processing and returns the updated model. When Enqueue is
        /// set, it also queues the run-process command that does the actual work.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The aggregate request has no fields; applying it only changes the process state.
            RegistrationProcessInfoProcessRequest aggregateRequest = new RegistrationProcessInfoProcessRequest();
            registrationAggregateWithMetadata.Aggregate.Apply(aggregateRequest);

            // The returned model carries the new ETag, which the queued command needs because the
            // old one is now stale.
            RegistrationModel model = await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Built from the updated model's id and ETag so the queued run step loads the version
            // just written.
            RegistrationCommand<RegistrationRunProcessRequest> registrationRunProcessCommand = new RegistrationCommand<RegistrationRunProcessRequest>(
                new RegistrationIdentifier(model.Id, model.ETag),
                new RegistrationRunProcessRequest(),
                command.CreatedByUserId);

            // With Enqueue false the command is built but not sent, and the registration stays
            // marked for processing until something else runs it.
            if (command.Request.Enqueue)
            {
                await this.registrationCommandEnqueuer.EnqueueAsync(registrationRunProcessCommand, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Turns a processed registration into an account. It marks processing as started, confirms
        /// the user id is still free, validates preferences and time zone, then creates the account
        /// once and sends the two emails. Any failure is stored on the registration as an error and
        /// the method completes normally instead of throwing.
        /// </summary>
        public async Task HandleAsync(RegistrationCommand<RegistrationRunProcessRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Applied before the try block, so a failure inside it is saved with this
            // start-processing state included.
            RegistrationProcessInfoStartProcessingRequest startProcessingAggregateRequest = new RegistrationProcessInfoStartProcessingRequest();
            registrationAggregateWithMetadata.Aggregate.Apply(startProcessingAggregateRequest);

            try
            {
                // Checked before the start-processing state is persisted. If the id was taken
                // after registration, the catch block saves the start state together with the
                // error.
                await this.ValidateUserIdAsync(registrationAggregateWithMetadata, cancellationToken).ConfigureAwait(false);

                // The first save of the run. Its model is also what the AccountId check below
                // reads.
                RegistrationModel model = await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                // Reloaded with the new ETag because later updates need the current version.
                registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                // Actual processing below

                RegistrationCommandHandler.ValidateCommunicationPreference(registrationAggregateWithMetadata.Aggregate);

                // The time zone may be empty at creation, but it must be set before an account is
                // created.
                RequiredStringValidator.Validate(registrationAggregateWithMetadata.Aggregate.TimeZoneId, "TimeZoneId");

                // Makes the step re-runnable. Once an account id is recorded, a later run skips
                // account creation and both emails. So if an email send fails after the account id
                // was saved, a rerun does not resend it.
                if (model.ProcessInfo.AccountId == null)
                {
                    // The account starts with only the "free" add-on, no expiration, no customer
                    // and default settings. The profile, agreement, language, preference and time
                    // zone are copied from the registration model, and it is linked back through
                    // RegistrationId.
                    AccountModel account = await this.accountCommandHandler.HandleAsync(
                        new AccountCommand<AccountCreateRequest>(
                            new AccountIdentifier(),
                            new AccountCreateRequest
                            {
                                UserId = model.AccountInfo.UserId,
                                PersonInfo = model.AccountInfo.PersonInfo,
                                ContactInfo = model.AccountInfo.ContactInfo,
                                Agreement = model.Agreement,
                                License = new AccountCreateLicenseRequest
                                {
                                    AddonIds = new List<string> { "free" },
                                    ExpirationDate = null,
                                    CentralSubscriptionId = null
                                },
                                CustomerId = null,
                                Settings = null,
                                LanguageId = model.LanguageId,
                                RegistrationId = command.Identifier.Id,
                                ShowProfessionalProducts = model.AccountInfo.ShowProfessionalProducts,
                                CommunicationPreference = model.CommunicationPreference,
                                TimeZoneId = model.TimeZoneId
                            }), cancellationToken).ConfigureAwait(false);

                    // The new account id is saved before any email is sent, so an email failure
                    // cannot lead to a second account on rerun.
                    RegistrationProcessInfoAccountCreatedRequest createAccountRequest = new RegistrationProcessInfoAccountCreatedRequest
                    {
                        AccountId = account.Id
                    };
                    registrationAggregateWithMetadata.Aggregate.Apply(createAccountRequest);

                    model = await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, createAccountRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

                    // Reloaded so that, if an email below throws, the catch block updates the
                    // latest version rather than a stale one.
                    registrationAggregateWithMetadata = await this.registrationRepository.LoadAsync(new RegistrationIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

                    // Confirmation first, then terms. A failure in the first leaves the second
                    // unsent.
                    await this.SendInsightsRegistrationConfirmationNotificationAsync(account, cancellationToken).ConfigureAwait(false);

                    await this.SendTermsAndConditionsEmailAsync(account, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Applies the error to whichever aggregate instance is current at the point of
                // failure: the initial one, or one reloaded after a save. The exception is
                // converted into a stored error and is not rethrown.
                registrationAggregateWithMetadata.Aggregate.Apply(new RegistrationProcessInfoErrorRequest { Error = ExceptionToErrorConverter.Convert(ex, true) });

                // Saves the error state. If this save itself throws, that exception does propagate
                // to the caller.
                await this.registrationRepository.UpdateAsync(registrationAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// For the Text method, a verified number must exist and equal the preference number
        /// exactly. Example: verified "+15551230000" with preference "+15551239999" throws. Other
        /// methods pass without checks.
        /// </summary>
        private static void ValidateCommunicationPreference(RegistrationAggregate registrationAggregate)
        {
            if (registrationAggregate.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                RequiredStringValidator.Validate(registrationAggregate.VerifiedText, nameof(registrationAggregate.VerifiedText));
                if (registrationAggregate.VerifiedText != registrationAggregate.CommunicationPreference.Text)
                {
                    throw new InvalidOperationException("Verified text must match with communication preference text when method is text");
                }
            }
        }

        /// <summary>
        /// Asks the registration query handler whether the aggregate's user id is available, and
        /// throws an already-exists exception carrying the id in its data when it is not.
        /// </summary>
        private async Task ValidateUserIdAsync(AggregateWithMetadata<RegistrationAggregate> registrationAggregateWithMetadata, CancellationToken cancellationToken)
        {
            RegistrationGetUserIdAvailableQuery request = new RegistrationGetUserIdAvailableQuery
            {
                UserId = registrationAggregateWithMetadata.Aggregate.AccountInfo.UserId
            };

            bool isUserIdAvailable = await this.registrationQueryHandler.HandleAsync(request, cancellationToken).ConfigureAwait(false);
            if (!isUserIdAvailable)
            {
                throw new ObjectAlreadyExistsException($"User ID '{registrationAggregateWithMetadata.Aggregate.AccountInfo.UserId}' is already in use.").AddToData(
                    "UserId",
                    registrationAggregateWithMetadata.Aggregate.AccountInfo.UserId);
            }
        }

        /// <summary>
        /// Sends the terms-and-conditions email for a new account and then records it against the
        /// account. The link points at a versioned PDF on the CDN.
        /// </summary>
        private async Task SendTermsAndConditionsEmailAsync(AccountModel account, CancellationToken cancellationToken = default) 
        {
            // The url is built from the CDN base URL and the configured template version. For
            // example, version 3 gives a path ending in
            // documents/insights-terms-and-conditions-v3.pdf. The same dictionary fills the
            // template and is stored with the email record.
            Dictionary<string, string> placeholderDictionary =
                new Dictionary<string, string> 
                { 
                    { "accountfirstname", account.MasterClientInfo?.PersonInfo?.Name?.FirstName },
                    { "url", $"{this.cdnConfiguration.BaseUrl}/documents/insights-terms-and-conditions-v{this.pandaDocConfiguration.TemplateVersion}.pdf" }
                };

            // The template is fetched by the fixed id "accounttermsandconditions" and filled with
            // the placeholders, returning subject, body and the template id and version used.
            PopulatedEmailTemplateModel populatedEmailTemplate = 
                await this.emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier("accounttermsandconditions"),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholderDictionary
                        }),
                    cancellationToken).ConfigureAwait(false);

                // The only recipient is the account's master client email.
                List<string> to = new List<string> { account.MasterClientInfo?.ContactInfo.Email };

                await this.emailer.SendAsync(
                    new EmailSendRequestModel
                    {
                        To = to,
                        Body = populatedEmailTemplate.Body,
                        Subject = populatedEmailTemplate.Subject,
                        DebugText = "accounttermsandconditions"
                    },
                    cancellationToken).ConfigureAwait(false);

                // Runs after a successful send and stores the template id, version and
                // placeholders, so the sent email can be traced to the exact template version.
                await this.accountEmailCommandHandler.HandleAsync(
                    new AccountEmailCommand<AccountEmailCreateRequest>(
                        new AccountEmailIdentifier { AccountId = account.Id },
                        new AccountEmailCreateRequest
                        {
                            EmailTemplate = new EmailTemplateReferenceModel
                            {
                                Id = populatedEmailTemplate.EmailTemplateId,
                                Version = populatedEmailTemplate.EmailTemplateVersion
                            },
                            PlaceholderDictionary = placeholderDictionary
                        }),
                        cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the registration confirmation email with a link to the customer portal, then
        /// records it against the account the same way the terms email is recorded.
        /// </summary>
        private async Task SendInsightsRegistrationConfirmationNotificationAsync(AccountModel account, CancellationToken cancellationToken = default)
        {
            // Used both as the template id and as the send debug text.
            string emailtemplateId = "personalinsightsregistration";

            Dictionary<string, string> placeholderDictionary =
                new Dictionary<string, string>
                {
                    { "accountfirstname", account.MasterClientInfo?.PersonInfo?.Name?.FirstName },
                    { "url", this.customerPortalConfiguration.BaseUrl }
                };

            // The template is filled from a dictionary holding the account's first name and the
            // portal base URL.
            PopulatedEmailTemplateModel populatedEmailTemplate =
                await this.emailTemplateCommandHandler.HandleAsync(
                    new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                        new EmailTemplateIdentifier(emailtemplateId),
                        new EmailTemplateCreatePopulatedEmailTemplateRequest
                        {
                            PlaceholderDictionary = placeholderDictionary
                        }),
                    cancellationToken).ConfigureAwait(false);

            // The master client email is the only recipient here too.
            List<string> to = new List<string> { account.MasterClientInfo?.ContactInfo.Email };

            await this.emailer.SendAsync(
                new EmailSendRequestModel
                {
                    To = to,
                    Body = populatedEmailTemplate.Body,
                    Subject = populatedEmailTemplate.Subject,
                    DebugText = emailtemplateId
                },
                cancellationToken).ConfigureAwait(false);

            // Stores the template reference and placeholders for the email just sent.
            await this.accountEmailCommandHandler.HandleAsync(
                new AccountEmailCommand<AccountEmailCreateRequest>(
                        new AccountEmailIdentifier { AccountId = account.Id },
                        new AccountEmailCreateRequest
                        {
                            EmailTemplate = new EmailTemplateReferenceModel
                            {
                                Id = populatedEmailTemplate.EmailTemplateId,
                                Version = populatedEmailTemplate.EmailTemplateVersion
                            },
                            PlaceholderDictionary = placeholderDictionary
                        }),
                    cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Resolves the user id for an account-info change. An explicit id is accepted only if no
        /// account uses it. Otherwise the contact email must not belong to any existing user, and a
        /// new user is created with the request's password.
        /// </summary>
        private async Task<string> GetUserIdAsync(RegistrationChangeAccountInfoRequest request, CancellationToken cancellationToken = default)
        {
            // The caller guarantees exactly one of UserId or Password is non-null, so a null
            // UserId here means a password is present.
            if (request.UserId != null)
            {
                try
                {
                    AccountModel existingAccount =
                        await this.accountQueryHandler.HandleAsync(
                            new AccountGetByUserIdQuery
                            {
                                UserId = request.UserId
                            },
                            cancellationToken).ConfigureAwait(false);

                    // Reached only when the lookup found an account. This exception is not caught
                    // below, because only the not-found exception is handled.
                    throw new AccountUserIdAlreadyInUseException("Account " + existingAccount.Id + " already exist with user id " + request.UserId);
                }
                catch (ObjectNotFoundException)
                {
                    // A not-found result is the success case: no account uses the id, so it is
                    // returned unchanged.
                    return request.UserId;
                }
            }
            else
            {
                // Looks up the first user with this email. A null result means the email is free.
                UserModel user = await this.GetUserWithEmailAsync(request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);

                // An existing user always causes a throw. The data flag HasAccount tells callers
                // whether that user already has an account (true) or only a login (false).
                if (user != null)
                {
                    try
                    {
                        await this.accountQueryHandler.HandleAsync(
                            new AccountGetByUserIdQuery
                            {
                                UserId = user.Id
                            },
                            cancellationToken).ConfigureAwait(false);
                    }
                    catch (ObjectNotFoundException)
                    {                        
                        // Not found here means the user exists without an account, so HasAccount
                        // is false.
                        throw new Auth0EmailAlreadyInUseException("Auth0 user already exist with email " + request.ContactInfo.Email).AddToData(
                            "HasAccount",
                            false);
                    }

                    // Reached when the account lookup succeeded, so the user already has an
                    // account.
                    throw new Auth0EmailAlreadyInUseException("Auth0 user already exist with email " + request.ContactInfo.Email).AddToData(
                           "HasAccount",
                           true);
                }

                // Creates the user only after both checks above have passed.
                return await this.CreateUserAsync(request.ContactInfo.Email, request.Password, cancellationToken).ConfigureAwait(false);             
            }
        }

        /// <summary>
        /// Reads the "account" terms-and-conditions agreement through the cached query and returns
        /// its aggregate version, or null when that agreement does not exist.
        /// </summary>
        private async Task<int?> GetCurrentAccountTermsAndConditionsVersionAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                Domain.TermsAndConditionsAgreement.Models.TermsAndConditionsAgreementModel accountTermsAndConditions =
                    await this.termsAndConditionsAgreementReader.HandleAsync(new TermsAndConditionsAgreementGetByIdWithCacheQuery { Id = "account" }, cancellationToken).ConfigureAwait(false);
                return accountTermsAndConditions.AggregateInfo.Version;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Fails on an empty email. Otherwise it queries users by email and returns the first
        /// match, or null when there are no items or Items itself is null.
        /// </summary>
        private async Task<UserModel> GetUserWithEmailAsync(string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));

            PagedResult<UserModel> user = await this.userReader.HandleAsync(new ZettaVision.CloudCore.Domain.User.Queries.UserGetAllQuery { Email = email }, cancellationToken).ConfigureAwait(false);

            return user.Items?.FirstOrDefault();
        }

        /// <summary>
        /// Creates a user with the given email and password and returns the new id.
        /// PasswordSetupRequired is false because the password is supplied here.
        /// </summary>
        private async Task<string> CreateUserAsync(string email, string password, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(password, nameof(password));
            // Repeats the rule check so this method stays correct even when called from a path
            // that skipped the earlier password validation.
            PasswordValidator.Validate(password);

            UserModel user = await this.userCommandHandler.HandleAsync(
                new ZettaVision.CloudCore.Domain.User.Commands.UserCommand<ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest>(
                    new ZettaVision.CloudCore.Domain.User.Commands.UserIdentifier(),
                    new ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest 
                    { 
                        Email = email, 
                        Password = password, 
                        PasswordSetupRequired = false 
                    }), cancellationToken).ConfigureAwait(false);

            // Only the id is kept. It becomes the registration's user id when the
            // change-account-info handler applies it.
            return user.Id;
        }
    }
}
