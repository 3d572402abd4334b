/*
 * Runs an import that provisions or updates a remote account for a subscription whose product
 * system id is "insights", and tracks each run as a persisted import aggregate. Both HandleAsync
 * overloads load the subscription and check its product. One inserts a new aggregate; the other
 * loads an existing one, checks its lock and updates it. Both then pass the saved model to
 * ProcessAsync. ProcessAsync links a user and any known account id to the customer, creates or
 * updates the account license, then stores the account id and marks the import completed. A
 * failure there is stored on the aggregate as an error, and the subscription is flagged with a
 * license error instead of the exception being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Commands;
using Bratalor.Central.Cloud.Domain.Subscription.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;
using Bratalor.Central.Cloud.Domain.User.Commands;
using Bratalor.Central.Cloud.Domain.User.Commands.Request;
using Bratalor.Central.Cloud.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Insights.WebClient.Domain.Account;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using EmailSendRequestModel = Bratalor.Central.Cloud.Domain.Common.Models.EmailSendRequestModel;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands
{
    /// <summary>
    /// Each public HandleAsync loads one SubscriptionWithDetailsModel and passes that same instance
    /// through every private step. The steps change it in place, so later steps see ids written by
    /// earlier ones.
    /// </summary>
    public class SubscriptionInsightsImportCommandHandler : ISubscriptionInsightsImportCommandHandler
    {
        /// <summary>
        /// Persists the import aggregate. InsertAsync and UpdateAsync return a model carrying the
        /// current ETag, and LoadAsync fetches the aggregate with its metadata by id and ETag.
        /// </summary>
        private readonly ISubscriptionInsightsImportRepository subscriptionInsightsImportRepository;
        private readonly ISubscriptionInsightsImportQueryHandler subscriptionInsightsImportQueryHandler;
        private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
        /// <summary>
        /// Remote account client used to read accounts by id or by user id, to create accounts and
        /// to change their license.
        /// </summary>
        private readonly IAccountWebClient insightsAccountWebClient;
        private readonly IUserQueryHandler userQueryHandler;
        private readonly IUserCommandHandler userCommandHandler;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler;
        private readonly ISubscriptionCommandHandler subscriptionCommandHandler;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly IEmailer emailer;
        private readonly ICommonConfiguration commonConfiguration;

        public SubscriptionInsightsImportCommandHandler(ISubscriptionInsightsImportRepository subscriptionInsightsImportRepository, ISubscriptionInsightsImportQueryHandler subscriptionInsightsImportQueryHandler, ISubscriptionQueryHandler subscriptionQueryHandler, IAccountWebClient insightsAccountWebClient, IUserQueryHandler userQueryHandler, IUserCommandHandler userCommandHandler, ICustomerCommandHandler customerCommandHandler, IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler, ISubscriptionCommandHandler subscriptionCommandHandler, IEmailTemplateCommandHandler emailTemplateCommandHandler, IEmailer emailer, ICommonConfiguration commonConfiguration)
        {
            this.subscriptionInsightsImportRepository = subscriptionInsightsImportRepository;
            this.subscriptionInsightsImportQueryHandler = subscriptionInsightsImportQueryHandler;
            this.subscriptionQueryHandler = subscriptionQueryHandler;
            this.insightsAccountWebClient = insightsAccountWebClient;
            this.userQueryHandler = userQueryHandler;
            this.userCommandHandler = userCommandHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.chargifyInsightsDistributorQueryHandler = chargifyInsightsDistributorQueryHandler;
            this.subscriptionCommandHandler = subscriptionCommandHandler;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.emailer = emailer;
            this.commonConfiguration = commonConfiguration;
        }

        /// <summary>
        /// Starts the first run of an import. The same command.Identifier.Id is used both as the id
        /// of the subscription that gets loaded and as the identifier of the new aggregate.
        /// </summary>
        public async Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The Id must be present before the subscription query runs.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var subscriptionWithDetails = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
            // The product check runs before anything is written, so a subscription for another
            // product leaves no aggregate behind.
            if (subscriptionWithDetails.SoftwareProduct.SystemId != "insights")
            {
                throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be insights");
            }

            // The aggregate stores the customer id and the subscription's last modified date as
            // they were when this run started.
            var commandRequest = new SubscriptionInsightsImportAddForAggregateRequest { CustomerId = subscriptionWithDetails.Subscription.Customer.Id, SubscriptionLastModifiedDate = subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate };
            var aggregate = new SubscriptionInsightsImportAggregate(command.Identifier, commandRequest);

            // Insert returns a plain model, and AddProperties fills its calculated properties
            // before the model is passed on.
            var model = await subscriptionInsightsImportRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            SubscriptionInsightsImportPropertyCalculator.AddProperties(model);

            // ProcessAsync returns the model from its last save, which replaces the inserted one.
            model = await ProcessAsync(model, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Reruns an existing import. Unlike the add path it requires the ETag as well as the Id,
        /// because the aggregate is loaded by both.
        /// </summary>
        public async Task<SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportCommand<SubscriptionInsightsImportRerunRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var subscriptionWithDetails = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetByIdWithDetailsQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
            if (subscriptionWithDetails.SoftwareProduct.SystemId != "insights")
            {
                throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be insights");
            }

            var aggregateWithMetadata = await subscriptionInsightsImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Without Force, a locked import is refused. With Force the lock check is skipped, and
            // Force is also passed to the aggregate in the rerun request.
            if (!command.Request.Force)
            {
                ValidateLock(aggregateWithMetadata);
            }

            var commandRequest = new SubscriptionInsightsImportRerunForAggregateRequest { CustomerId = subscriptionWithDetails.Subscription.Customer.Id, SubscriptionLastModifiedDate = subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate, Force = command.Request.Force };
            // Applies the rerun to the loaded aggregate in memory only; nothing is stored until
            // UpdateAsync below.
            aggregateWithMetadata.Aggregate.Apply(commandRequest);

            var model = await subscriptionInsightsImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            SubscriptionInsightsImportPropertyCalculator.AddProperties(model);

            model = await ProcessAsync(model, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

            return model;
        }

        private async Task<SubscriptionInsightsImportModel> ProcessAsync(SubscriptionInsightsImportModel model, SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The saved model does not carry the aggregate itself. The aggregate is reloaded by
            // the model's Id and current ETag so further requests can be applied to it.
            var aggregateWithMetadata = await subscriptionInsightsImportRepository.LoadAsync(new SubscriptionInsightsImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            // Throws before any external call when the import is not Running, so no account,
            // customer or subscription is touched in that case.
            if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }

            // The steps run in a fixed order: link a user, link a known account id, then create or
            // update the account. Each step reads fields that the step before it writes into
            // subscriptionWithDetails, so reordering them changes the outcome.
            try
            {
                await AddUserToCustomerIfNeededAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
                // Runs after the user step because it looks up an account by the customer's user
                // id.
                await AddInsightsAccountIdToCustomerWithMatchingUserIdIfNeededAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

                // Decided after both linking steps, so an account found through the customer's
                // user id leads to an update instead of a second account.
                if (string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.InsightsAccountId))
                {
                    await CreateInsightsAccountAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await UpdateInsightsAccountAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
                }

                // At this point CustomerMetadata.InsightsAccountId is set in both branches: by
                // CreateInsightsAccountAsync, or by the earlier linking step.
                aggregateWithMetadata.Aggregate.Apply(new SubscriptionInsightsImportSetInsightsAccountIdRequest{ InsightsAccountId = subscriptionWithDetails.CustomerMetadata.InsightsAccountId});

                // Saved under the user who made the previous change, taken from the model's
                // aggregate info.
                model = await subscriptionInsightsImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                SubscriptionInsightsImportPropertyCalculator.AddProperties(model);

                // Reloads the aggregate under the ETag this update produced; the completion update
                // below works from that copy.
                aggregateWithMetadata = await subscriptionInsightsImportRepository.LoadAsync(new SubscriptionInsightsImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // Reads the error name attached to the exception's data. GetDateOfBirth and
                // GetGender attach the two names checked on the next line.
                var errorName = new ExceptionDataReader(exception.Data).GetErrorName();

                // True only for a missing date of birth or a missing gender. For example, a null
                // DateOfBirth raises SubscriptionInsightsImportDateOfBirthRequired, which gives
                // true; any other failure gives false.
                var waitingOnAccountRequirements = (errorName == "SubscriptionInsightsImportDateOfBirthRequired" || errorName == "SubscriptionInsightsImportGenderRequired");

                // Converts the exception into the stored error form and records it together with
                // the waiting flag.
                var commandRequest = new SubscriptionInsightsImportErrorRequest { Error = ExceptionToErrorConverter.Convert(exception, true), WaitingOnAccountRequirements = waitingOnAccountRequirements };
                aggregateWithMetadata.Aggregate.Apply(commandRequest);

                // Stores the failed state. The exception is not rethrown, so the caller gets a
                // model whose aggregate holds the error.
                model = await subscriptionInsightsImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                SubscriptionInsightsImportPropertyCalculator.AddProperties(model);

                // Sets LicenseError to true and clears both waiting flags. The success path below
                // sets all three to false.
                var updateSubscriptionCommand= new SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest>(new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id }, new SubscriptionChangeLicenseErrorPropertiesRequest { LicenseError = true, WaitingOnPrescription = false, WaitingOnCredentials = false});
                await subscriptionCommandHandler.HandleAsync(updateSubscriptionCommand, cancellationToken).ConfigureAwait(false);

                return model;

            }

            // Reached only when every step in the try block succeeded. It clears the license error
            // flags on the subscription before the import is marked completed.
            var updateSubscriptionCommandnew = new SubscriptionCommand<SubscriptionChangeLicenseErrorPropertiesRequest>(new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id }, new SubscriptionChangeLicenseErrorPropertiesRequest { LicenseError = false, WaitingOnPrescription = false, WaitingOnCredentials = false });

            await subscriptionCommandHandler.HandleAsync(updateSubscriptionCommandnew, cancellationToken).ConfigureAwait(false);

            // Completion is applied to the aggregate reloaded after the account id was saved, then
            // stored as the final model.
            aggregateWithMetadata.Aggregate.Apply(new SubscriptionInsightsImportCompletedRequest());

            model = await subscriptionInsightsImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            SubscriptionInsightsImportPropertyCalculator.AddProperties(model);

            return model;
        }
        
        /// <summary>
        /// Rewrites the license of the already linked account and keeps the subscription's
        /// LicenseId pointing at it. The account id must be non-empty, which holds because
        /// ProcessAsync calls this only in its else branch.
        /// </summary>
        private async Task UpdateInsightsAccountAsync(SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(subscriptionWithDetails.CustomerMetadata.InsightsAccountId, nameof(subscriptionWithDetails.CustomerMetadata.InsightsAccountId));

            var addonIds = GetAddonIds(subscriptionWithDetails); 
            // Settings stay null unless compasspro is among the add-ons and a library name is set;
            // only the compass part of the settings is sent with the license change.
            var settings = await GetSettingsAsync(addonIds, subscriptionWithDetails).ConfigureAwait(false);

            // The license carries the subscription id, the add-on ids with free first, and the
            // date chosen by GetExpirationDate.
            var changeLicenseRequest = new AccountChangeLicenseRequest
            {
                CompassSettings = settings?.CompassSettings,
                License = new AccountCreateLicenseRequest
                {
                    CentralSubscriptionId = subscriptionWithDetails.Subscription.Id,
                    AddonIds = GetAddonIds(subscriptionWithDetails),
                    ExpirationDate = GetExpirationDate(subscriptionWithDetails)
                }
            };
            // The account is fetched first so its current ETag can go into the identifier of the
            // license change.
            var insightsAccount = await insightsAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = subscriptionWithDetails.CustomerMetadata.InsightsAccountId }, cancellationToken).ConfigureAwait(false);
            await insightsAccountWebClient.HandleAsync(new AccountCommand<AccountChangeLicenseRequest>(new AccountIdentifier { Id = insightsAccount.Id, ETag = insightsAccount.ETag }, changeLicenseRequest), cancellationToken).ConfigureAwait(false);
             
            // The subscription is updated only when its LicenseId differs from the account id. For
            // example, a null LicenseId with a linked account id found through the user id
            // triggers the change.
            if (subscriptionWithDetails.Metadata.Software.LicenseId != subscriptionWithDetails.CustomerMetadata.InsightsAccountId)
            {
                var updateSubscriptionCommand = new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id }, new SubscriptionChangeLicenseIdRequest { LicenseId = subscriptionWithDetails.CustomerMetadata.InsightsAccountId });
                await subscriptionCommandHandler.HandleAsync(updateSubscriptionCommand, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Creates a new account for the customer and records its id in three places: on the
        /// customer, in the subscription's LicenseId, and in the shared CustomerMetadata, which
        /// ProcessAsync reads right after.
        /// </summary>
        private async Task<AccountModel> CreateInsightsAccountAsync(SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken)
        {
            var addonIds = GetAddonIds(subscriptionWithDetails);
            var settings = await GetSettingsAsync(addonIds, subscriptionWithDetails).ConfigureAwait(false);

            // GetGender and GetDateOfBirth run while this request is built. A missing gender or
            // date of birth therefore throws before the account is created, and nothing remote
            // changes. UserId is the value set by AddUserToCustomerIfNeededAsync earlier in the
            // run.
            var createRequest = new AccountCreateRequest
            {
                UserId = subscriptionWithDetails.Subscription.Customer.UserId,
                PersonInfo = new ClientPersonInfoModel
                {
                    Name = new PersonNameModel
                    {
                        FirstName = subscriptionWithDetails.Subscription.Customer.Name.FirstName,
                        LastName = subscriptionWithDetails.Subscription.Customer.Name.LastName
                    },
                    Gender = GetGender(subscriptionWithDetails.CustomerMetadata.Gender),
                    DateOfBirth = GetDateOfBirth(subscriptionWithDetails.CustomerMetadata.DateOfBirth)
                },
                ContactInfo = new ClientContactInfoModel
                {
                    Email = subscriptionWithDetails.Subscription.Customer.Email,
                    Phone = subscriptionWithDetails.Subscription.Customer.Phone,
                    Address = GetAddress(subscriptionWithDetails.Subscription.Customer.ShippingAddress)
                },
                License = new AccountCreateLicenseRequest
                {
                    CentralSubscriptionId = subscriptionWithDetails.Subscription.Id,
                    AddonIds = GetAddonIds(subscriptionWithDetails),
                    ExpirationDate = GetExpirationDate(subscriptionWithDetails)
                },
                Settings = settings,
                Agreement = null,
                LanguageId = null,
                CommunicationPreference = null,
                TimeZoneId = GetTimeZoneId(subscriptionWithDetails.CustomerMetadata.TimeZoneId),
                RegistrationId = null,
                ShowProfessionalProducts = true
            };
            // An empty identifier is passed because the account does not exist yet; the returned
            // model carries the new Id.
            var insightsAccount = await insightsAccountWebClient.HandleAsync(new AccountCommand<AccountCreateRequest>(new AccountIdentifier(), createRequest), cancellationToken).ConfigureAwait(false);

            var updateCustomerCommand = new CustomerCommand<CustomerChangeInsightsAccountIdRequest>(new CustomerIdentifier { Id = subscriptionWithDetails.Subscription.Customer.Id }, new CustomerChangeInsightsAccountIdRequest { InsightsAccountId = insightsAccount.Id });
            await customerCommandHandler.HandleAsync(updateCustomerCommand, cancellationToken).ConfigureAwait(false);

            var updateSubscriptionCommand = new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(new SubscriptionIdentifier { Id = subscriptionWithDetails.Subscription.Id }, new SubscriptionChangeLicenseIdRequest {  LicenseId = insightsAccount.Id});
            await subscriptionCommandHandler.HandleAsync(updateSubscriptionCommand, cancellationToken).ConfigureAwait(false);

            // Writes the new id into the shared model so ProcessAsync can store it on the import
            // aggregate.
            subscriptionWithDetails.CustomerMetadata.InsightsAccountId = insightsAccount.Id;

            return insightsAccount;
        }

        /// <summary>
        /// Returns the customer's time zone id when it is non-empty; null or empty falls back to
        /// the fixed zone id below.
        /// </summary>
        private string GetTimeZoneId(string timeZoneId)
        {
            if (!string.IsNullOrEmpty(timeZoneId))
            {
                return timeZoneId;
            }

            return "America/Denver";
        }

        /// <summary>
        /// Builds account settings only for the compass add-on. This needs compasspro in the add-on
        /// list and a non-empty InsightsLibrary name; otherwise the result is null. Example:
        /// add-ons free and compasspro with a library name set give settings whose DistributorId is
        /// the id that the cached distributor query returns for that name.
        /// </summary>
        private async Task<AccountCreateSettingsRequest> GetSettingsAsync(IEnumerable<string> addonIds, SubscriptionWithDetailsModel subscriptionWithDetails)
        {
            if (addonIds == null || !addonIds.Contains("compasspro"))
            {
                return null;
            }

            if (string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.InsightsLibrary))
            {
                return null;
            }

            var distributorId = await chargifyInsightsDistributorQueryHandler.HandleAsync(new ChargifyInsightsDistributorGetIdByNameFromCacheQuery { Name = subscriptionWithDetails.Metadata.Software.InsightsLibrary }).ConfigureAwait(false);

            return new AccountCreateSettingsRequest
            {
                CompassSettings = new AccountCreateSettingsCompassRequest
                {
                    DistributorId = distributorId
                }
            };
        }

        /// <summary>
        /// Every list starts with free, followed by the ids of the recurring add-ons in their
        /// order. For example, add-ons a and b give free, a, b, and no add-ons give just free. A
        /// new list is built on each call.
        /// </summary>
        private IEnumerable<string> GetAddonIds(SubscriptionWithDetailsModel subscriptionWithDetails)
        {
            var addonIds = new List<string>() { "free" };

            if (subscriptionWithDetails.ReoccurringAddons != null && subscriptionWithDetails.ReoccurringAddons.Any())
            {
                addonIds.AddRange(subscriptionWithDetails.ReoccurringAddons.Select(r => r.Id).ToList());
            }

            return addonIds;
        }

        /// <summary>
        /// The rules are checked in order, and the first that applies decides the result. No
        /// recurring add-ons gives null; after that, termination, then demo, then subscription
        /// status decide the date. Example: add-ons present, not terminated, not demo, status
        /// past_due and LastBillingDate null give the fixed fallback date.
        /// </summary>
        private DateTime? GetExpirationDate(SubscriptionWithDetailsModel subscriptionWithDetails)
        {
            if (subscriptionWithDetails.ReoccurringAddons == null || !subscriptionWithDetails.ReoccurringAddons.Any())
            {
                return null;
            }

            // Termination takes precedence over demo and status and yields the fixed fallback
            // date.
            if (subscriptionWithDetails.Metadata.Terminated)
            {
                return new DateTime(2000, 01, 01);
            }

            if (subscriptionWithDetails.Metadata.IsDemo)
            {
                return subscriptionWithDetails.Metadata.DemoExpirationDate;
            }

            // Active and on-hold subscriptions use the next billing date, which is returned as
            // stored, null included.
            if (subscriptionWithDetails.Subscription.Status == "active" || subscriptionWithDetails.Subscription.Status == "on_hold")
            {
                return subscriptionWithDetails.Subscription.Payment.NextBillingDate;
            }

            if (subscriptionWithDetails.Subscription.Status == "past_due")
            {
                // Past-due subscriptions use the last billing date, or the fixed fallback date
                // when that is null.
                return subscriptionWithDetails.Subscription.Payment.LastBillingDate ?? new DateTime(2000, 1, 1);
            }

            // Any other status gets the fixed fallback date.
            return new DateTime(2000, 1, 1);
        }

        /// <summary>
        /// Maps the customer's shipping address to the account's address model field by field, with
        /// Subdivision becoming Province. A null address gives null.
        /// </summary>
        private Bratalor.Insights.Cloud.Domain.Common.Models.StreetAddressModel GetAddress(Bratalor.Address.Domain.Common.Models.StreetAddressModel shippingAddress)
        {
            if (shippingAddress == null)
            {
                return null;
            }

            return new Bratalor.Insights.Cloud.Domain.Common.Models.StreetAddressModel
            {
                Line1 = shippingAddress.Line1,
                Line2 = shippingAddress.Line2,
                City = shippingAddress.City,
                Province = shippingAddress.Subdivision,
                Country = shippingAddress.Country,
                PostalCode = shippingAddress.PostalCode
            };
        }

        /// <summary>
        /// A missing date throws an ArgumentNullException tagged with the error name that
        /// ProcessAsync uses to mark the import as waiting on account requirements.
        /// </summary>
        private Bratalor.Insights.Cloud.Domain.Common.Models.DateModel GetDateOfBirth(Bratalor.Central.Cloud.Domain.Common.Models.DateModel dateOfBirth)
        {
           if (dateOfBirth == null)
            {
                var exception = new ArgumentNullException(nameof(dateOfBirth));
                throw exception.AddToData("Error", "SubscriptionInsightsImportDateOfBirthRequired");
            }

            return new Bratalor.Insights.Cloud.Domain.Common.Models.DateModel(dateOfBirth.ConvertToDateTime());
        }

        /// <summary>
        /// A missing gender throws an ArgumentNullException tagged with the matching error name.
        /// Known values map by name; any other value throws a plain ArgumentException without the
        /// tag, so ProcessAsync records it as an ordinary error.
        /// </summary>
        private ClientGenderEnum GetGender(GenderEnum? gender)
        {
            if (!gender.HasValue)
            {
                var exception = new ArgumentNullException(nameof(gender));
                throw exception.AddToData("Error", "SubscriptionInsightsImportGenderRequired");
            }

            switch (gender)
            {
                case GenderEnum.Male:
                    return ClientGenderEnum.Male;
                case GenderEnum.Female:
                    return ClientGenderEnum.Female;
                case GenderEnum.Other:
                    return ClientGenderEnum.Other;
                default:
                    throw new ArgumentException($"Unknown Gender {gender}");
            }
        }

        /// <summary>
        /// Makes sure the customer has a user id and returns at once if one is already set.
        /// Otherwise it picks a user in this order: the user of the already linked account, then
        /// the user found by the lowercased email, then a newly created user.
        /// </summary>
        private async Task AddUserToCustomerIfNeededAsync(SubscriptionWithDetailsModel subscriptionWithDetails , CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!string.IsNullOrEmpty(subscriptionWithDetails.Subscription.Customer.UserId))
            {
                return;
            }
 
            UserModel user = null;

            // This branch runs only when the customer already has an account id and the account
            // names a user.
            if (!string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.InsightsAccountId))
            {
                var insightsAccount = await insightsAccountWebClient.HandleAsync(new AccountGetByIdQuery { Id = subscriptionWithDetails.CustomerMetadata.InsightsAccountId}, cancellationToken).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(insightsAccount.UserId))
                {
                    user = await userQueryHandler.HandleAsync(new UserGetByIdQuery { Id = insightsAccount.UserId }, cancellationToken).ConfigureAwait(false);
                }
            }

            if (user == null)
            {
                try
                {
                    // The email lookup throws ObjectNotFoundException when no user matches, and
                    // that exception is what leads to creating a user.
                    user = await userQueryHandler.HandleAsync(new UserGetByEmailQuery { Email = subscriptionWithDetails.Subscription.Customer.Email.ToLowerInvariant() }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // The new user gets the customer's email, first and last name, and phone.
                    var createUserCommand = new UserCommand<UserCreateExtendedRequest>(new UserIdentifier(), new UserCreateExtendedRequest{Request=new UserCreateRequest { Email = subscriptionWithDetails.Subscription.Customer.Email }, ContactInfo=new UserChangeContactInfoRequest{GivenName=subscriptionWithDetails.Subscription.Customer.Name.FirstName, FamilyName=subscriptionWithDetails.Subscription.Customer.Name.LastName, Phone=subscriptionWithDetails.Subscription.Customer.Phone}});
                    user = await userCommandHandler.HandleAsync(createUserCommand, cancellationToken).ConfigureAwait(false);
                }
            }

             // The customer returned by the change is written back into the shared subscription,
             // so later steps read the new UserId from Subscription.Customer.
             var customerModel =  subscriptionWithDetails.Subscription;
             customerModel.Customer = await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeUserIdRequest>(new CustomerIdentifier(subscriptionWithDetails.Subscription.Customer.Id), new CustomerChangeUserIdRequest { UserId = user.Id }),cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Makes sure the customer record holds an account id. It keeps the id already in the
        /// metadata, or looks one up by the customer's user id. When an id is known, the customer
        /// is updated with it even if it was already stored; when none is found, nothing is
        /// written.
        /// </summary>
        private async Task AddInsightsAccountIdToCustomerWithMatchingUserIdIfNeededAsync(SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken = default(CancellationToken))
        {
            string insightsAccountId = null;
            if (!string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.InsightsAccountId))
            {
                insightsAccountId = subscriptionWithDetails.CustomerMetadata.InsightsAccountId;
            }

            if (insightsAccountId == null)
            {
                try
                {
                    // Depends on the user id set by AddUserToCustomerIfNeededAsync. A not-found
                    // result is swallowed and leaves the id null.
                    var insightsAccount = await insightsAccountWebClient.HandleAsync(new AccountGetByUserIdQuery { UserId = subscriptionWithDetails.Subscription.Customer.UserId }, cancellationToken).ConfigureAwait(false);
                    insightsAccountId = insightsAccount.Id;
                }
                catch (ObjectNotFoundException)
                {
                }
            }

            if (insightsAccountId != null)
            {
                await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeInsightsAccountIdRequest>(new CustomerIdentifier(){ Id = subscriptionWithDetails.Subscription.Customer.Id }, new CustomerChangeInsightsAccountIdRequest{ InsightsAccountId = insightsAccountId}), cancellationToken).ConfigureAwait(false);
                // Writes the id into the shared metadata so ProcessAsync chooses update over
                // create.
                subscriptionWithDetails.CustomerMetadata.InsightsAccountId = insightsAccountId;
            }
        }

        /// <summary>
        /// Asks the property calculator whether the import counts as locked, given its status, its
        /// last modified date and the current UTC time. If it is locked, the rerun is refused with
        /// a hint to wait or to set force.
        /// </summary>
        private void ValidateLock(AggregateWithMetadata<SubscriptionInsightsImportAggregate> aggregateWithMetadata)
        {
            var locked = SubscriptionInsightsImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow);
            if (locked)
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }

        private async Task SendWelcomeEmailAsync(AccountModel insightsAccount, CancellationToken cancellationToken = default(CancellationToken))
        {
            var addons = insightsAccount.License.Addons?.Select(a => a.Id).All(i => i == "free");

            var templateId = addons != false ? "personalinsightsregistration" : "professionalinsightsregistration";

            var dictionary = new Dictionary<string, string>
            {
                { "accountfirstname", insightsAccount.MasterClientInfo?.PersonInfo?.Name?.FirstName },
                { "url", commonConfiguration.InsightsCustomerPortalBaseUrl}
            };

            var populatedEmailTemplate = await emailTemplateCommandHandler.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(new EmailTemplateIdentifier(templateId), new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = dictionary }), cancellationToken).ConfigureAwait(false);

            var to = new List<string>() { insightsAccount.MasterClientInfo?.ContactInfo.Email };

            await emailer.SendAsync(new EmailSendRequestModel { To = to, Body = populatedEmailTemplate.Body, Subject = populatedEmailTemplate.Subject, DebugText = templateId }, cancellationToken).ConfigureAwait(false);
        }
    }
}
