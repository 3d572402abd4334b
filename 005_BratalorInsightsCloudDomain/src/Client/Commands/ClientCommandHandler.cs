/*
 * Handles client commands within an account: creating clients (directly or through an account's
 * referral code), changing contact details and the master email, uploading and removing images,
 * linking a client to a client in another account, and turning on professional products for a
 * linked remote account. Most mutating handlers follow one pattern: validate and normalize the
 * request, load the aggregate with its metadata from a repository, Apply a change request to it,
 * then persist it with UpdateAsync together with that request and the acting user id. Client id
 * "1" is treated as the account's master client: after a change, the handlers for changes, the
 * master email and images copy that client into the account's MasterClientInfo, and separate rules
 * forbid archiving or linking it. The referral and link flows add side effects: recounting a
 * referrer's referred clients, marking account metrics dirty, creating a program run, and sending
 * a templated email that is also recorded against an account.
 */
using Bratalor.Insights.Cloud.Domain.Account.Aggregate;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Exceptions;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands
{
    /// <summary>
    /// Holds no mutable state of its own: every field is assigned once in the constructor. Reads go
    /// through the query handlers and writes go through the client and account repositories, so
    /// each handler is a sequence of lookups and checks followed by Apply and UpdateAsync calls.
    /// </summary>
    public class ClientCommandHandler : IClientCommandHandler
    {
        /// <summary>
        /// Loads client aggregates with their metadata and persists inserts and updates; every
        /// handler that changes a client goes through it.
        /// </summary>
        private readonly IClientRepository clientRepository;
        private readonly ICountryQueryHandler countryQueryHandler;
        private readonly ISubdivisionQueryHandler subdivisionQueryHandler;
        private readonly ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader;
        /// <summary>
        /// Used both to read single clients by id and to run list and count queries, such as the
        /// email uniqueness check and the referral recount.
        /// </summary>
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IEmailer emailer;
        /// <summary>
        /// Stores uploaded image bytes and returns the image value that is then applied to the
        /// client aggregate.
        /// </summary>
        private readonly IClientImageRepository clientImageRepository;
        private readonly IPhoneValidator phoneValidator;
        /// <summary>
        /// Account aggregates are loaded and updated here when master client info, remote account
        /// lists or the professional products flag change.
        /// </summary>
        private readonly IAccountRepository accountRepository;
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly IAccountQueryHandler accountQueryHandler;
        /// <summary>
        /// Supplies the next client id for an account; create is the only place it is used, so the
        /// Id on an incoming create identifier is replaced.
        /// </summary>
        private readonly IClientIdGenerator clientIdGenerator;
        private readonly ICompassProgramRunCommandHandler compassProgramRunCommandHandler;
        /// <summary>
        /// Its BaseUrl is inserted as the "url" placeholder in both notification emails.
        /// </summary>
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;
        private readonly IAccountEmailCommandHandler accountEmailCommandHandler;
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
        /// <summary>
        /// Fills derived license properties onto an AccountModel; the referral flow needs it before
        /// it can read License.
        /// </summary>
        private readonly AccountPropertyCalculator accountPropertyCalculator;

        /// <summary>
        /// Stores the collaborators as given, with no null checks, so a missing dependency only
        /// surfaces when a handler first uses it.
        /// </summary>
        public ClientCommandHandler(IClientRepository clientRepository, ICountryQueryHandler countryQueryHandler, ISubdivisionQueryHandler subdivisionQueryHandler, ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader, IClientQueryHandler clientQueryHandler, IEmailTemplateCommandHandler emailTemplateCommandHandler, IEmailer emailer, IClientImageRepository clientImageRepository, IPhoneValidator phoneValidator, IAccountRepository accountRepository, StreetAddressValidator streetAddressValidator, IAccountQueryHandler accountQueryHandler, IClientIdGenerator clientIdGenerator, ICompassProgramRunCommandHandler compassProgramRunCommandHandler, ICustomerPortalConfiguration customerPortalConfiguration, IAccountEmailCommandHandler accountEmailCommandHandler, IAccountMetricCommandHandler accountMetricCommandHandler, AccountPropertyCalculator accountPropertyCalculator)
        {
            this.clientRepository = clientRepository;
            this.countryQueryHandler = countryQueryHandler;
            this.subdivisionQueryHandler = subdivisionQueryHandler;
            this.termsAndConditionsAgreementReader = termsAndConditionsAgreementReader;
            this.clientQueryHandler = clientQueryHandler;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.clientImageRepository = clientImageRepository;
            this.phoneValidator = phoneValidator;
            this.accountRepository = accountRepository;
            this.streetAddressValidator = streetAddressValidator;
            this.accountQueryHandler = accountQueryHandler;
            this.clientIdGenerator = clientIdGenerator;
            this.compassProgramRunCommandHandler = compassProgramRunCommandHandler;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.accountEmailCommandHandler = accountEmailCommandHandler;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
            this.accountPropertyCalculator = accountPropertyCalculator;
        }

        /// <summary>
        /// Creates a client: checks the account, checks that any parent is top-level, normalizes
        /// email, phone and address, assigns a new id, inserts, and, when a referrer is given,
        /// recounts the referrer's referred clients and flags account metrics. The link handler
        /// also calls this to create a child client in a remote account.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The account id is checked first because every lookup and the id generator below are
            // keyed by it.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            ClientModel referredByClientModel = null;
            //check things first
            await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);


            // Nesting is limited to one level: a parent must itself have no ParentId. Example: if
            // client "5" has ParentId "2", a create with ParentId "5" throws, while ParentId "2"
            // is accepted when client "2" has no parent.
            if (command.Request.ParentId != null)
            {
                // A non-null ParentId still has to pass the required-string check before it is
                // used as a lookup id.
                RequiredStringValidator.Validate(command.Request.ParentId, nameof(command.Request.ParentId));
                ClientModel parentClientModel = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Request.ParentId
                }, cancellationToken).ConfigureAwait(false);

                if (parentClientModel.ParentId != null)
                {
                    throw new InvalidOperationException("Parent " + command.Request.ParentId + " cannot be a child client.  Parent " + command.Request.ParentId + " is a child of " + parentClientModel.ParentId);
                }
            }

            // The referrer is fetched by id in the same account before any write; the result is
            // held in referredByClientModel.
            if (command.Request.ReferredByClientId != null)
            {
                referredByClientModel = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Identifier.AccountId,
                    Id = command.Request.ReferredByClientId
                }, cancellationToken).ConfigureAwait(false);
            }

            // The email is normalized before the uniqueness check, and the normalized value is
            // written back into the request, so both the check and the insert use the same form.
            if (command.Request?.ContactInfo?.Email != null)
            {
                command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, "Email");
                await this.ValidateUniqueEmailAsync(command.Identifier.AccountId, command.Request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);
            }

            //validate phone number is in E.164 format with valid country code
            if (command?.Request?.ContactInfo?.Phone != null)
            {
                // The normalized E.164 phone returned by the validator replaces the request value,
                // so that form is what gets stored.
                command.Request.ContactInfo.Phone = this.phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            }

            //validate street address
            if (command?.Request?.ContactInfo?.Address != null)
            {
                // The validator's return value is not read, so any normalization it performs
                // applies to the address object held by the request.
                await this.streetAddressValidator.NormalizeAndValidateAsync(command?.Request?.ContactInfo?.Address, cancellationToken).ConfigureAwait(false);
            }

            AggregateWithMetadata<ClientAggregate> referredByClientAggregateWithMetadata = null;
            // This test uses IsNullOrEmpty while the lookup above tests only for null; an empty
            // ReferredByClientId therefore skips this load, and the create returns before the
            // recount.
            if (!string.IsNullOrEmpty(command.Request.ReferredByClientId))
            {
                // The referrer aggregate is loaded before the insert so that, once the new client
                // exists, its count can be updated and saved with the metadata loaded here.
                referredByClientAggregateWithMetadata = await this.clientRepository.LoadAsync(new ClientIdentifier { AccountId = command.Identifier.AccountId, Id = command.Request.ReferredByClientId }, cancellationToken).ConfigureAwait(false);
            }

            // The generated id is written into command.Identifier itself, so the identifier object
            // the caller passed carries the new id after this call.
            command.Identifier.Id = await this.clientIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);

            var aggregate = new ClientAggregate(command.Identifier, command.Request);

            // The insert receives the create request and the creating user id along with the
            // aggregate, and its returned model is what this handler returns.
            ClientModel model = await this.clientRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Creates without a referrer end here, with no recount and no metric flagging.
            if (referredByClientAggregateWithMetadata == null)
            {
                return model;
            }

            // The count is taken after the insert so it includes the new client. It is an unpaged
            // count of all clients in the referrer's account whose ReferredByClientId equals the
            // referrer's Id. Example: a referrer with 2 referred clients yields 3 here, and 3 is
            // stored.
            var referredByClientCount = await this.clientQueryHandler.HandleAsync(new ClientGetCountQuery
            {
                Query = new ClientGetAllQuery
                {
                    Paged = false,
                    AccountId = referredByClientAggregateWithMetadata.Aggregate.AccountId,
                    HasReferredByClientId = true,
                    ReferredByClientId = referredByClientAggregateWithMetadata.Aggregate.Id
                }
            }, cancellationToken).ConfigureAwait(false);

            // The count replaces the stored value rather than incrementing it; Convert.ToInt32
            // throws instead of wrapping when a value is outside the Int32 range.
            var request = new ClientChangeReferredClientCountRequest
            {
                ReferredClientCount = Convert.ToInt32(referredByClientCount)
            };

            // Apply changes the loaded aggregate in memory; the UpdateAsync that follows persists
            // it with the metadata from the earlier load.
            referredByClientAggregateWithMetadata.Aggregate.Apply(request);
            await this.clientRepository.UpdateAsync(referredByClientAggregateWithMetadata, command.Request, null, cancellationToken).ConfigureAwait(false);

            //cache invalidation
            AccountMetricCommand<AccountMetricMarkDirtyRequest> accountMetricCommand = new AccountMetricCommand<AccountMetricMarkDirtyRequest>(
                new AccountMetricIdentifier(model.AccountId),
                new AccountMetricMarkDirtyRequest(),
                null);

            // Runs only after both the insert and the referrer update have completed, and targets
            // the account of the newly created client.
            await this.accountMetricCommandHandler.HandleAsync(accountMetricCommand, cancellationToken).ConfigureAwait(false);

            return model;

        }

        /// <summary>
        /// Signs up a client through an account's referral code: it validates the code and the
        /// account's license, creates the client, creates a remote program run for it, then emails
        /// the account's master client. Each step awaits the previous one, so a failure stops the
        /// later steps.
        /// </summary>
        public async Task HandleAsync(ClientCommand<ClientCreateReferralRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            var referredByAccount = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);

            // License properties are computed as of the current UTC time; the license check below
            // reads License, which this call fills.
            this.accountPropertyCalculator.AddLicenseProperties(referredByAccount, DateTime.UtcNow);

            RequiredStringValidator.Validate(command.Request.ReferralCode, nameof(command.Request.ReferralCode));

            // Only the request code is lowercased, so the stored code must already be lowercase to
            // match. Example: a request "AbC12" becomes "abc12" and matches a stored "abc12", but
            // it can never match a stored "ABC12".
            if (referredByAccount.ReferralCode != command.Request.ReferralCode.ToLowerInvariant())
            {
                throw new InvalidOperationException("Invalid ReferralCode.  It does not match the code on the account.");
            }

            // Both conditions are required: IsProfessional must be true and Status must not be
            // Inactive. A null License or null IsProfessional makes the first comparison false, so
            // the link is treated as inactive.
            var isMatchingAccountLicense = referredByAccount?.License?.IsProfessional == true && referredByAccount?.License?.Status is not AccountLicenseStatusEnum.Inactive;

            if (!isMatchingAccountLicense)
            {
                throw new InvalidOperationException("Referral link is not active.");
            }

            // Contact and person info are checked only after the code and license checks pass; the
            // create call that follows copies them, with ReferredByClientId, into a new create
            // request whose creating user is null.
            if (command.Request.ContactInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.ContactInfo));
            }
            if (command.Request.PersonInfo == null)
            {
                throw new ArgumentNullException(nameof(command.Request.PersonInfo));
            }

            // Create new client
            var client = await this.HandleAsync(new ClientCommand<ClientCreateRequest>(
                command.Identifier,
                new ClientCreateRequest
                {
                    ContactInfo = command.Request.ContactInfo,
                    PersonInfo = command.Request.PersonInfo,
                    ReferredByClientId = command.Request.ReferredByClientId
                },
                null), cancellationToken).ConfigureAwait(false);

            // Create associated compass program run
            await this.compassProgramRunCommandHandler.HandleAsync(new CompassProgramRunCommand<CompassProgramRunCreateRequest>(
                new CompassProgramRunIdentifier
                {
                    AccountId = client.AccountId
                },
                new CompassProgramRunCreateRequest
                {
                    ClientId = client.Id,
                    Remote = true,
                    Settings = null
                },
                null), cancellationToken).ConfigureAwait(false);

            // The notification goes out last, after the client and its program run exist.
            await this.SendClientCreatedWithReferralLinkNotificationToReferredAccountAsync(referredByAccount, client, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Fills placeholders from the account's master client and the new client, populates the
        /// referral-link template, sends it to the master client's email, and then records the send
        /// against the account using the template id, version and the same placeholders.
        /// </summary>
        private async Task SendClientCreatedWithReferralLinkNotificationToReferredAccountAsync(AccountModel referredByAccount, ClientModel client, CancellationToken cancellationToken = new CancellationToken())
        {
            // The keys must match the placeholder names in the template; each value may be null
            // when any part of its navigation chain is null.
            var placeholderDictionary = new System.Collections.Generic.Dictionary<string, string>
            {
                { "accountfirstname", referredByAccount.MasterClientInfo?.PersonInfo?.Name?.FirstName },
                { "clientname", client?.PersonInfo?.Name?.FirstName },
                { "url", this.customerPortalConfiguration.BaseUrl },
            };

            // The template is chosen by its fixed identifier; the populated result supplies the
            // body, subject, template id and template version used below.
            var populatedEmailTemplate = await this.emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                new EmailTemplateIdentifier("clientsignupwithreferrallinknotification"),
                new EmailTemplateCreatePopulatedEmailTemplateRequest
                {
                    PlaceholderDictionary = placeholderDictionary
                },
                null), cancellationToken).ConfigureAwait(false);

            // The list has a single recipient: the master client's contact email.
            var toEmails = new List<string> { referredByAccount.MasterClientInfo?.ContactInfo.Email };

            await this.emailer.SendAsync(new EmailSendRequestModel
            {
                To = toEmails,
                Body = populatedEmailTemplate.Body,
                Subject = populatedEmailTemplate.Subject,
                DebugText = "clientsignupwithreferrallinknotification"
            }, cancellationToken).ConfigureAwait(false);

            // The account email record stores a reference to the template id and version plus the
            // placeholder values, not the rendered body.
            await this.accountEmailCommandHandler.HandleAsync(new AccountEmailCommand<AccountEmailCreateRequest>(
                new AccountEmailIdentifier
                {
                    AccountId = referredByAccount.Id
                },
                new AccountEmailCreateRequest
                {
                    EmailTemplate = new EmailTemplateReferenceModel
                    {
                        Id = populatedEmailTemplate.EmailTemplateId,
                        Version = populatedEmailTemplate.EmailTemplateVersion
                    },
                    PlaceholderDictionary = placeholderDictionary
                },
                null), cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Sends the sign-up notification for a newly linked client. Unlike the referral variant,
        /// it looks the account up by id, uses the "clientsignupnotification" template, and fills
        /// clientname from Name.ToShort() rather than the first name. The link handler passes its
        /// own account id here.
        /// </summary>
        private async Task SendReferralCreditUpdateOnInsightsSignupOrLinkNotificationToReferredAccountAsync(string referredByAccountId, ClientModel localClient, CancellationToken cancellationToken = new CancellationToken())
        {
            var referredByAccount = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = referredByAccountId
            }, cancellationToken).ConfigureAwait(false);

            // Same keys as the referral notification so both templates can share placeholder
            // names; only the clientname value is built differently.
            var placeholderDictionary = new Dictionary<string, string>
            {
                { "accountfirstname", referredByAccount.MasterClientInfo?.PersonInfo?.Name?.FirstName },
                { "clientname", localClient.PersonInfo?.Name?.ToShort() },
                { "url", this.customerPortalConfiguration.BaseUrl },
            };

            var populatedEmailTemplate = await this.emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                new EmailTemplateIdentifier("clientsignupnotification"),
                new EmailTemplateCreatePopulatedEmailTemplateRequest
                {
                    PlaceholderDictionary = placeholderDictionary
                },
                null), cancellationToken).ConfigureAwait(false);

            // The recipient is the looked-up account's master client email.
            var toEmails = new List<string> { referredByAccount.MasterClientInfo?.ContactInfo.Email };

            await this.emailer.SendAsync(new EmailSendRequestModel
            {
                To = toEmails,
                Body = populatedEmailTemplate.Body,
                Subject = populatedEmailTemplate.Subject,
                DebugText = "clientsignupnotification"
            }, cancellationToken).ConfigureAwait(false);

            // Records the send against the account id that was passed in, with the same
            // placeholders used to populate the template.
            await this.accountEmailCommandHandler.HandleAsync(new AccountEmailCommand<AccountEmailCreateRequest>(
                new AccountEmailIdentifier
                {
                    AccountId = referredByAccountId
                },
                new AccountEmailCreateRequest
                {
                    EmailTemplate = new EmailTemplateReferenceModel
                    {
                        Id = populatedEmailTemplate.EmailTemplateId,
                        Version = populatedEmailTemplate.EmailTemplateVersion
                    },
                    PlaceholderDictionary = placeholderDictionary
                },
                null), cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Throws ClientEmailAlreadyExistsInAccountException when the Email filter of an unpaged
        /// ClientGetAllQuery returns any client in the account. A null Items list counts as no
        /// match. Callers pass an already normalized email.
        /// </summary>
        private async Task ValidateUniqueEmailAsync(string accountId, string email, CancellationToken cancellationToken = new CancellationToken())
        {
            RequiredStringValidator.Validate(email, nameof(email));
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            var clientQuery = new ClientGetAllQuery
            {
                AccountId = accountId,
                Email = email,
                Paged = false
            };

            var clientPagedResult = await this.clientQueryHandler.HandleAsync(clientQuery, cancellationToken).ConfigureAwait(false);

            if (clientPagedResult.Items != null && clientPagedResult.Items.Any())
            {
                throw new ClientEmailAlreadyExistsInAccountException($"Client with email {email} in account {accountId} already exist.");
            }
        }

        /// <summary>
        /// Applies a general change to a client: it normalizes the contact fields, blocks archiving
        /// client "1", rechecks email uniqueness only when the email changes, saves the client, and
        /// mirrors the master client into the account.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // A change requires the caller's ETag; it travels with the identifier into LoadAsync.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            if (command.Request?.ContactInfo?.Email != null)
            {
                command.Request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(command.Request.ContactInfo.Email, "Email");
            }

            //validate phone number is in E.164 format with valid country code
            if (command?.Request?.ContactInfo?.Phone != null)
            {
                command.Request.ContactInfo.Phone = this.phoneValidator.NormalizeAndValidateE164(command.Request.ContactInfo.Phone);
            }

            //validate street address
            if (command?.Request?.ContactInfo?.Address != null)
            {
                await this.streetAddressValidator.NormalizeAndValidateAsync(command?.Request?.ContactInfo?.Address, cancellationToken).ConfigureAwait(false);
            }

            //we do not want anyone to be able to set the 1 client to archived, because then the account won't have any
            if (command.Identifier.Id == "1" && command.Request.Archived == true)
            {
                throw new InvalidOperationException("Cannot set the Master Affiliate (Id = 1) to Archived");
            }

            // The aggregate is loaded after request normalization but before the uniqueness check,
            // because the check needs the currently stored email.
            AggregateWithMetadata<ClientAggregate> aggregateWithMetadata = await this.clientRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);


            //validate unique email
            if (command.Request?.ContactInfo?.Email != null)
            {
                if (aggregateWithMetadata.Aggregate.ContactInfo?.Email?.ToLowerInvariant() != command.Request.ContactInfo?.Email?.ToLowerInvariant())
                {
                    await this.ValidateUniqueEmailAsync(command.Identifier.AccountId, command.Request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);
                }
            }

            // The change request is applied to the aggregate, and the same request is passed to
            // UpdateAsync with the acting user id.
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            ClientModel model = await this.clientRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            // Only the master client's changes are copied to the account; other clients leave the
            // account untouched.
            if (model.Id == "1")
            {
                await this.UpdateAccountMasterClientAsync(model, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Changes the master client's email without a uniqueness check, then copies the client
        /// into the account. UpdateAccountMasterClientAsync throws unless the saved client's Id is
        /// "1", and that check runs after the client update has been persisted.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientChangeMasterEmailRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The normalized email replaces the request value before Apply, so the aggregate
            // stores the normalized form.
            command.Request.Email = EmailValidator.NormalizeAndValidate(command.Request.Email, nameof(command.Request.Email));

            AggregateWithMetadata<ClientAggregate> aggregateWithMetadata = await this.clientRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            ClientModel model = await this.clientRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            await this.UpdateAccountMasterClientAsync(model, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Copies the master client's contact info, person info, short name and image into the
        /// account's MasterClientInfo and saves the account, returning the updated account model.
        /// The account is loaded with an identifier built from the account id alone.
        /// </summary>
        private async Task<AccountModel> UpdateAccountMasterClientAsync(ClientModel masterClient, string userId, CancellationToken cancellationToken = new CancellationToken())
        {
            // Guards the rule that only client "1" can be the master client copied into the
            // account.
            if (masterClient.Id != "1")
            {
                throw new InvalidOperationException("Master Client must have the id of 1");
            }

            AggregateWithMetadata<AccountAggregate> accountAggregateWithMetadata = await this.accountRepository.LoadAsync(new Account.Commands.AccountIdentifier(masterClient.AccountId), cancellationToken).ConfigureAwait(false);

            // Name is derived with ToShort() when a name exists and is null otherwise; the other
            // fields are taken from the saved client model.
            var request = new Account.Commands.Requests.AccountChangeMasterClientInfoRequest
            {
                MasterClientInfo = new AccountMasterClientInfoModel
                {
                    ContactInfo = masterClient.ContactInfo,
                    PersonInfo = masterClient.PersonInfo,
                    Name = masterClient.PersonInfo?.Name?.ToShort(),
                    Image = masterClient.Image
                }
            };
            accountAggregateWithMetadata.Aggregate.Apply(request);
            AccountModel account = await this.accountRepository.UpdateAsync(accountAggregateWithMetadata, request, userId, cancellationToken).ConfigureAwait(false);
            return account;
        }

        /// <summary>
        /// Uploads a client image: it checks the size, stores the file, applies the returned image
        /// to the client, and mirrors it to the account when the client is the master client.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientUploadImageRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            //if bigger than 6MB, report error
            if (command.Request.File.Length > 6000000)
            {
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            // The client is loaded before the file is stored, so an unknown client fails before
            // any image is written.
            AggregateWithMetadata<ClientAggregate> aggregateWithMetadata = await this.clientRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The stored image value returned here is wrapped in a change request and applied like
            // any other change.
            var image = await this.clientImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false);
            var request = new ClientChangeImageRequest { Image = image };

            aggregateWithMetadata.Aggregate.Apply(request);
            ClientModel model = await this.clientRepository.UpdateAsync(aggregateWithMetadata, request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            if (model.Id == "1")
            {
                await this.UpdateAccountMasterClientAsync(model, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Removes the client image through the same load, Apply and update sequence, then mirrors
        /// the master client into the account when its Id is "1".
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientRemoveImageRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            AggregateWithMetadata<ClientAggregate> aggregateWithMetadata = await this.clientRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);
            ClientModel model = await this.clientRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            if (model.Id == "1")
            {
                await this.UpdateAccountMasterClientAsync(model, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }

            return model;
        }

        /// <summary>
        /// Turns on ShowProfessionalProducts on the account the client is linked to, then returns
        /// the client with its remote details. The flag is written only when it is currently false,
        /// so repeated calls do no update.
        /// </summary>
        public async Task<ClientWithRemoteDetailsModel> HandleAsync(ClientCommand<ClientShowRemoteAccountProfessionalProductsRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            // The client is read first because its RemoteClient.AccountId names the account to
            // change.
            ClientModel model = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }).ConfigureAwait(false);
            if (model.RemoteClient?.AccountId == null)
            {
                throw new InvalidOperationException("Client does not have a remote account");
            }

            // The command's ETag is passed in the identifier used to load the remote account.
            AggregateWithMetadata<AccountAggregate> accountAggregateWithMetadata = await this.accountRepository.LoadAsync(new Account.Commands.AccountIdentifier(model.RemoteClient.AccountId, command.Identifier.ETag), cancellationToken).ConfigureAwait(false);
            if (!accountAggregateWithMetadata.Aggregate.ShowProfessionalProducts)
            {
                var request = new Account.Commands.Requests.AccountChangeShowProfessionalProductsRequest
                {
                    ShowProfessionalProducts = true
                };
                accountAggregateWithMetadata.Aggregate.Apply(request);
                await this.accountRepository.UpdateAsync(accountAggregateWithMetadata, request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }

            // A fresh query builds the response so it reflects the remote account after any flag
            // change.
            return await this.clientQueryHandler.HandleAsync(new ClientGetByIdWithRemoteDetailsQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Links a local client to a client in another account. With a remote Id, the target must
        /// be the remote master "1" or one of its children, with the same parent-or-child shape as
        /// the local client and no other local client already linked to it. Without a remote Id,
        /// the local client must be a child whose parent is linked to the remote master, and a new
        /// child is created under that master. The remote account then lists this account, the link
        /// is saved, and a notification is sent.
        /// </summary>
        public async Task<ClientModel> HandleAsync(ClientCommand<ClientLinkRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            if (command.Request.RemoteClient == null)
            {
                throw new ArgumentNullException(nameof(command.Request.RemoteClient));
            }

            RequiredStringValidator.Validate(command.Request.RemoteClient.AccountId, nameof(command.Request.RemoteClient.AccountId));

            AggregateWithMetadata<ClientAggregate> aggregateWithMetadata = await this.clientRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            ClientModel parentClient = null;
            // Both branches throw, so a link within the same account is rejected whatever the
            // remote id; the messages only distinguish the master client case.
            if (command.Request.RemoteClient.AccountId == command.Identifier.AccountId && command.Request.RemoteClient.Id == "1")
            {
                throw new InvalidOperationException("Cannot link a client to the master client within the same account.");
            }
            else if (command.Request.RemoteClient.AccountId == command.Identifier.AccountId && command.Request.RemoteClient.Id != "1")
            {
                throw new InvalidOperationException("Cannot link a client to another client within the same account.");
            }

            // The parent is loaded for the child-client checks below, before the rule about the
            // master client's children is tested.
            if (aggregateWithMetadata.Aggregate.ParentId != null)
            {
                parentClient = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = aggregateWithMetadata.Aggregate.AccountId,
                    Id = aggregateWithMetadata.Aggregate.ParentId
                }, cancellationToken).ConfigureAwait(false);
                if (aggregateWithMetadata.Aggregate.ParentId == "1")
                {
                    throw new InvalidOperationException("Cannot link the master client's children.");
                }
            }

            // The master client itself can never be linked, independent of the request.
            if (aggregateWithMetadata.Aggregate.Id == "1")
            {
                throw new InvalidOperationException("Cannot link the master client.");
            }

            // An existing link blocks relinking; the RemoteClient value is set once here.
            if (aggregateWithMetadata.Aggregate.RemoteClient != null)
            {
                throw new InvalidOperationException("Cannot link a client if RemoteClient is already set.");
            }

            // LinkedDate is taken in UTC; the remote Id is filled in by whichever branch below
            // runs.
            var request = new ClientChangeRemoteClientRequest
            {
                RemoteClient = new ClientRemoteClientModel
                {
                    AccountId = command.Request.RemoteClient.AccountId,
                    LinkedDate = DateTime.UtcNow
                }
            };
            // The current client model is read so the else-branch can copy its contact and person
            // info into a new remote child.
            var model = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);
            if (command.Request.RemoteClient.Id != null)
            {
                request.RemoteClient.Id = command.Request.RemoteClient.Id;
                ClientModel remoteClient = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                {
                    AccountId = command.Request.RemoteClient.AccountId,
                    Id = command.Request.RemoteClient.Id
                }, cancellationToken).ConfigureAwait(false);

                // Local and remote clients must have the same shape: either both are children or
                // neither is.
                if(aggregateWithMetadata.Aggregate.ParentId != null && remoteClient.ParentId == null)
                {
                    throw new InvalidOperationException("A child client cannot be linked to a remote non-child client.");
                }
                if(aggregateWithMetadata.Aggregate.ParentId == null && remoteClient.ParentId != null)
                {
                    throw new InvalidOperationException("A non-child client cannot be linked to a remote child client.");
                }

                // Example: remote Id "1" with no ParentId is the master; remote Id "7" with
                // ParentId "1" is a child of the master; remote Id "7" with ParentId "3" fails
                // both tests and throws.
                bool isMasterClient = remoteClient.Id == "1" && remoteClient.ParentId == null;
                bool isChildOfMasterClient = remoteClient.ParentId == "1";
                if (!isMasterClient && !isChildOfMasterClient)
                {
                    throw new InvalidOperationException("Remote Client must be the Master Client of one of his children.");
                }
                // Linking to a child of the remote master also requires the local parent to have
                // been linked first.
                if(isChildOfMasterClient && parentClient.RemoteClient == null)
                {
                    throw new InvalidOperationException("Cannot link child client if parent has not be link.");
                }

                // The lookup is expected to fail: ObjectNotFoundException means no local client is
                // linked to that remote client yet, and it is swallowed so linking continues. When
                // a client is found, the InvalidOperationException thrown inside the try is not
                // caught by this catch and propagates to the caller.
                try
                {
                    var unexpectedlocalclient = await this.clientQueryHandler.HandleAsync(new ClientGetByRemoteClientQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        RemoteAccountId = command.Request.RemoteClient.AccountId,
                        RemoteId = command.Request.RemoteClient.Id
                    }, cancellationToken).ConfigureAwait(false);
                    throw new InvalidOperationException("Cannot link to a remote client (" + command.Request.RemoteClient.AccountId + "." + command.Request.RemoteClient.Id + ") if that remote client is already link to another client (" + unexpectedlocalclient.Id + ") in the account (" + command.Identifier.AccountId + ").");
                }
                catch (ObjectNotFoundException)
                {

                }
            }
            else
            {
                // Without a remote Id only a child client can be linked, and its target is created
                // rather than looked up.
                if(aggregateWithMetadata.Aggregate.ParentId == null)
                {
                    throw new InvalidOperationException("Cannot link without RemoteClient Id on a non-child client.");
                }

                // Checks on the local parent: it must be linked, its link must point at the remote
                // master "1", and that master must be in the requested account.
                if(parentClient?.RemoteClient == null)
                {
                    throw new InvalidOperationException("Cannot link child client if parent has not been link.");
                }

                if(parentClient.RemoteClient.Id != "1")
                {
                    throw new InvalidOperationException("Cannot link child client if parent remote client is not the master client.");
                }

                if(parentClient.RemoteClient.AccountId != command.Request.RemoteClient.AccountId)
                {
                    throw new InvalidOperationException("Cannot link child client if parent remote client account id does not match the one in the request.");
                }

                // The remote child is created through the create handler in the remote account
                // with ParentId "1", so that handler's own checks apply there, including email
                // uniqueness; the new id comes from the id generator.
                ClientModel createdRemoteChildClient = await this.HandleAsync(new ClientCommand<ClientCreateRequest>(new ClientIdentifier
                    {
                        AccountId = command.Request.RemoteClient.AccountId
                    }, new ClientCreateRequest
                    {
                        ContactInfo = model.ContactInfo,
                        ParentId = "1",
                        PersonInfo = model.PersonInfo
                    }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

                // The generated remote child id completes the link request.
                request.RemoteClient.Id = createdRemoteChildClient.Id;
            }

            // The remote account records this account once: an absent list or one without this
            // account id gets it added, and an existing entry means no update.
            var accountAggregate = await this.accountRepository.LoadAsync(new Account.Commands.AccountIdentifier(request.RemoteClient.AccountId), cancellationToken).ConfigureAwait(false);
            if (accountAggregate.Aggregate.RemoteAccounts == null || accountAggregate.Aggregate.RemoteAccounts.All(i => i.Id != command.Identifier.AccountId))
            {
                var accountRequest = new Account.Commands.Requests.AccountAddRemoteAccountRequest
                {
                    Id = command.Identifier.AccountId
                };
                accountAggregate.Aggregate.Apply(accountRequest);
                await this.accountRepository.UpdateAsync(accountAggregate, accountRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            }

            // The local client is saved after the remote account so the link exists only once the
            // remote side has been updated.
            aggregateWithMetadata.Aggregate.Apply(request);
            model = await this.clientRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // The sign-up notification goes to this account's master client, naming the newly
            // linked client.
            await this.SendReferralCreditUpdateOnInsightsSignupOrLinkNotificationToReferredAccountAsync(command.Identifier.AccountId, model, cancellationToken).ConfigureAwait(false);

            return model;
        }
    }
}
