/*
 * Imports one subscription into the external account service and tracks each attempt as an import
 * aggregate. A first run inserts a new import record keyed by the subscription's own Id, and a
 * rerun loads that record and applies a rerun request, which is lock-checked unless Force is set.
 * Both paths then hand the persisted model and the loaded subscription details to ProcessAsync.
 * ProcessAsync links or creates a user, finds or creates the external account, then syncs the
 * license and records completion or an error. The subscription-details object is shared and
 * changed in place along the way, so later steps see the customer and account ids set by earlier
 * ones.
 */
using Bratalor.Central.Cloud.Domain.Subscription.Commands;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;

using Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Central.Cloud.Domain.Customer.Commands;
using Central.Cloud.Domain.Customer.Commands.Requests;
using Central.Cloud.Domain.Customer.Queries;
using Central.Cloud.Domain.Subscription.Commands.Requests;
using Central.Cloud.Domain.Subscription.Models;
using Central.Cloud.Domain.Subscription.Queries;
using Central.Cloud.Domain.SubscriptionLucidImport.Aggregate;
using Central.Cloud.Domain.SubscriptionLucidImport.CalculatedProperties;
using Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;
using Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure;
using Central.Cloud.Domain.SubscriptionLucidImport.Models;
using Central.Cloud.Domain.SubscriptionLucidImport.Queries;
using Central.Cloud.Domain.User.Commands;
using Central.Cloud.Domain.User.Commands.Request;
using Central.Cloud.Domain.User.Queries;
using Lucid.WebClient.Domain.Account;
using Lucid.Cloud.Domain.Account.Commands;
using Lucid.Cloud.Domain.Account.Commands.Requests;
using Lucid.Cloud.Domain.Account.Models;
using Lucid.Cloud.Domain.Account.Queries;
using Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// Command handler for the two import requests, first run and rerun; it writes to customers, users,
/// subscriptions and the external account service.
/// </summary>
public class SubscriptionLucidImportCommandHandler : ISubscriptionLucidImportCommandHandler
{

    private readonly IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler;
    private readonly ICustomerCommandHandler customerCommandHandler;

    /// <summary>
    /// Client for the external account service, used to look accounts up by user id or by id, to
    /// create accounts and to change their licenses.
    /// </summary>
    private readonly IAccountWebClient lucidAccountWebClient;

    private readonly ISubscriptionCommandHandler subscriptionCommandHandler;

    private readonly ICustomerQueryHandler customerQueryHandler;

    private readonly ISubscriptionLucidImportQueryHandler subscriptionLucidImportQueryHandler;
    /// <summary>
    /// Stores import aggregates; inserts and updates return the stored model, whose Id and ETag are
    /// used to reload the aggregate between steps.
    /// </summary>
    private readonly ISubscriptionLucidImportRepository subscriptionLucidImportRepository;
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
    private readonly IUserCommandHandler userCommandHandler;
    private readonly IUserQueryHandler userQueryHandler;

    public SubscriptionLucidImportCommandHandler(ISubscriptionLucidImportRepository subscriptionLucidImportRepository,
        ISubscriptionLucidImportQueryHandler subscriptionLucidImportQueryHandler,
        ISubscriptionQueryHandler subscriptionQueryHandler,
        IAccountWebClient lucidAccountWebClient,
        IUserQueryHandler userQueryHandler,
        IUserCommandHandler userCommandHandler,
        ICustomerCommandHandler customerCommandHandler,
        IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler,
        ISubscriptionCommandHandler subscriptionCommandHandler,
        ICustomerQueryHandler customerQueryHandler)
    {
        this.subscriptionLucidImportRepository = subscriptionLucidImportRepository;
        this.subscriptionLucidImportQueryHandler = subscriptionLucidImportQueryHandler;
        this.subscriptionQueryHandler = subscriptionQueryHandler;
        this.lucidAccountWebClient = lucidAccountWebClient;
        this.userQueryHandler = userQueryHandler;
        this.userCommandHandler = userCommandHandler;
        this.customerCommandHandler = customerCommandHandler;
        this.chargifyLucidDistributorQueryHandler = chargifyLucidDistributorQueryHandler;
        this.subscriptionCommandHandler = subscriptionCommandHandler;
        this.customerQueryHandler = customerQueryHandler;
    }

    /// <summary>
    /// First run: validates the subscription, creates the import record, then processes it
    /// immediately.
    /// </summary>
    public async Task<SubscriptionLucidImportModel> HandleAsync(
        SubscriptionLucidImportCommand<SubscriptionLucidImportAddRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, "Id");
        // Loads the subscription with its product, metadata and customer metadata; this single
        // object travels through every later step.
        SubscriptionWithDetailsModel subscriptionWithDetails = await subscriptionQueryHandler.HandleAsync(
            new SubscriptionGetByIdWithDetailsQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

        // Only subscriptions whose product belongs to the expected system and is one of the two
        // link products can be imported; any other product fails here, before anything is written.
        if (subscriptionWithDetails.SoftwareProduct.SystemId != "lucid")
            throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be lucid");
        if (subscriptionWithDetails.SoftwareProduct.Id != "link_business" &&
            subscriptionWithDetails.SoftwareProduct.Id != "link_personal")
            throw new InvalidOperationException(
                "The Subscription.SoftwareProduct.Id must be link_business or link_personal");

        // The import aggregate keeps the customer id and the subscription's last-modified date as
        // seen at the start of this run.
        SubscriptionLucidImportAddForAggregateRequest forAggregateRequest =
            new SubscriptionLucidImportAddForAggregateRequest
            {
                CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                SubscriptionLastModifiedDate =
                    subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate
            };
        // The import identifier comes straight from the command, so the import record shares its
        // Id with the subscription that was looked up.
        SubscriptionLucidImportAggregate subscriptionLucidImportAggregate =
            new SubscriptionLucidImportAggregate(command.Identifier, forAggregateRequest);
        // Insert persists the new aggregate; the returned model carries the ETag that ProcessAsync
        // uses to reload it.
        SubscriptionLucidImportModel result = await subscriptionLucidImportRepository
            .InsertAsync(subscriptionLucidImportAggregate, command.CreatedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);
        // Derived properties are filled on the returned model after each repository write, as the
        // same call does after later writes.
        SubscriptionLucidImportPropertyCalculator.AddProperties(result);

        // Processing catches its own failures and records them on the import, so the caller
        // usually gets a model back rather than an exception.
        result = await ProcessAsync(result, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

        return result;
    }

    /// <summary>
    /// Rerun: repeats an existing import, either when its lock has expired or immediately when
    /// Force is set.
    /// </summary>
    public async Task<SubscriptionLucidImportModel> HandleAsync(
        SubscriptionLucidImportCommand<SubscriptionLucidImportRerunRequest> command,
        CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

        // An ETag is required here because the rerun updates an existing aggregate, unlike the
        // first run, which inserts one.
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, "Id");

        SubscriptionWithDetailsModel subscriptionWithDetails = await subscriptionQueryHandler.HandleAsync(
            new SubscriptionGetByIdWithDetailsQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);
        if (subscriptionWithDetails.SoftwareProduct.SystemId != "lucid")
            throw new InvalidOperationException("The Subscription.SoftwareProduct.SystemId must be lucid");
        if (subscriptionWithDetails.SoftwareProduct.Id != "link_business" &&
            subscriptionWithDetails.SoftwareProduct.Id != "link_personal")
            throw new InvalidOperationException(
                "The Subscription.SoftwareProduct.Id must be link_business or link_personal");

        // Loads the stored aggregate together with its metadata; its last-modified date feeds the
        // lock check.
        ZettaVision.CloudCore.Domain.AggregateWithMetadata<SubscriptionLucidImportAggregate>
            subscriptionLucidImportAggregate =
                await subscriptionLucidImportRepository.LoadAsync(command.Identifier, cancellationToken)
                    .ConfigureAwait(false);

        // Force skips the lock check entirely; the Force flag is also stored on the aggregate
        // through the rerun request below.
        if (!command.Request.Force)
        {
            ValidateLock(subscriptionLucidImportAggregate);
        }

        // The customer id and subscription date are captured again, so a rerun records the
        // subscription state current at rerun time.
        SubscriptionLucidImportRerunForAggregateRequest forAggregateRequest =
            new SubscriptionLucidImportRerunForAggregateRequest
            {
                CustomerId = subscriptionWithDetails.Subscription.Customer.Id,
                SubscriptionLastModifiedDate =
                    subscriptionWithDetails.Subscription.AggregateInfo.LastModifiedDate,
                Force = command.Request.Force
            };
        // The rerun request is applied in memory first and only persisted by the UpdateAsync call
        // that follows.
        subscriptionLucidImportAggregate.Aggregate.Apply(forAggregateRequest);
        SubscriptionLucidImportModel result = await subscriptionLucidImportRepository.UpdateAsync(
                subscriptionLucidImportAggregate, command.CreatedByUserId,
                cancellationToken: cancellationToken)
            .ConfigureAwait(false);
        SubscriptionLucidImportPropertyCalculator.AddProperties(result);

        // Processing starts from the freshly updated model so that ProcessAsync reloads the
        // aggregate with the current ETag.
        result = await ProcessAsync(result, subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

        return result;
    }

    /// <summary>
    /// Resolves the customer's external account id, either from customer metadata or, failing that,
    /// by finding an account owned by the customer's user id.
    /// </summary>
    private async Task AddLucidAccountIdToCustomerWithMatchingUserIdIfNeededAsync(SubscriptionWithDetailsModel subscriptionWithDetails,
            CancellationToken cancellationToken = default)
    // subscriptionWithDetails.CustomerMetadata.LinkAccountId also set in here
    {

        // Add LinkAccountId to Customer if Lucid Account Exists with same UserId
        string lucidAccountId = null;
        // An existing id in metadata wins, and no lookup or write happens in that case.
        if (!string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.LinkAccountId))
            lucidAccountId = subscriptionWithDetails.CustomerMetadata.LinkAccountId;

        if (lucidAccountId == null)
        {
            try
            {
                // The lookup uses the customer's UserId, so AddUserToCustomerIfNeededAsync must
                // run first to make sure that id is filled.
                var lucidAccount = await lucidAccountWebClient.HandleAsync(
                    new AccountGetByUserIdQuery
                    {
                        UserId = subscriptionWithDetails.Subscription.Customer.UserId
                    }, cancellationToken).ConfigureAwait(false);
                // If no account exists for the user, ObjectNotFoundException is swallowed and
                // lucidAccountId stays null, leaving account creation to ProcessAsync.
                lucidAccountId = lucidAccount.Id;
            }
            catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
            {
            }
        }

        // The write only happens when the id came from the lookup; an id already held in metadata
        // is never written again.
        if (lucidAccountId != null && string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.LinkAccountId))
        {
            await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeLucidAccountIdRequest>(
                new CustomerIdentifier
                {
                    Id = subscriptionWithDetails.Subscription.Customer.Id,
                },
                new CustomerChangeLucidAccountIdRequest
                {
                    LucidAccountId = lucidAccountId,
                },
                null), cancellationToken).ConfigureAwait(false);

            // The in-memory copy is updated so that ProcessAsync's empty-id check chooses the
            // update branch instead of creating a second account.
            subscriptionWithDetails.CustomerMetadata.LinkAccountId = lucidAccountId;
        }
    }

    /// <summary>
    /// Ensures the subscription's customer has a user, trying first the user of the linked account,
    /// then a user with the same email, and finally creating a new user.
    /// </summary>
    private async Task AddUserToCustomerIfNeededAsync(SubscriptionWithDetailsModel subscriptionWithDetails,
            CancellationToken cancellationToken = default)
    {

        // A customer that already has a UserId is left untouched.
        if (!string.IsNullOrEmpty(subscriptionWithDetails.Subscription.Customer.UserId)) return;

        var user = (ZettaVision.CloudCore.Domain.User.Models.UserModel)null;

        // First try to use linked lucid user
        if (!string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.LinkAccountId))
        {
            // With a linked account, that account's own customer UserId is preferred over an email
            // match.
            var lucidAccount = await lucidAccountWebClient.HandleAsync(new AccountGetByIdQuery
            {
                Id = subscriptionWithDetails.CustomerMetadata.LinkAccountId,
            }, cancellationToken).ConfigureAwait(false);
            // A linked account without a UserId falls through to the email path with user still
            // null.
            if (!string.IsNullOrEmpty(lucidAccount.Customer.UserId))
            {
                user = await userQueryHandler.HandleAsync(
                    new ZettaVision.CloudCore.Domain.User.Queries.UserGetByIdQuery
                    {
                        Id = lucidAccount.Customer.UserId
                    }, cancellationToken).ConfigureAwait(false);
            }
        }

        // Finally try to use matching email, if not found, then create
        if (user == null)
        {
            try
            {
                // Email is lowercased for the lookup, for example a stored email with capital
                // letters is searched in all lower case.
                user = await userQueryHandler.HandleAsync(
                    new UserGetByEmailQuery
                    {
                        Email = subscriptionWithDetails.Subscription.Customer.Email.ToLowerInvariant()
                    }, cancellationToken).ConfigureAwait(false);
            }
            catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
            {
                // Only a not-found lookup leads to creation; the new user gets the email as
                // stored, not lowercased, plus the customer's name and phone.
                user = await userCommandHandler.HandleAsync(new ZettaVision.CloudCore.Domain.User.Commands.UserCommand<UserCreateExtendedRequest>(
                    new ZettaVision.CloudCore.Domain.User.Commands.UserIdentifier(),
                    new UserCreateExtendedRequest
                    {
                        Request = new ZettaVision.CloudCore.Domain.User.Commands.Requests.UserCreateRequest
                        {
                            Email = subscriptionWithDetails.Subscription.Customer.Email
                        },
                        ContactInfo = new UserChangeContactInfoRequest
                        {
                            GivenName = subscriptionWithDetails.Subscription.Customer.Name.FirstName,
                            FamilyName = subscriptionWithDetails.Subscription.Customer.Name.LastName,
                            Phone = subscriptionWithDetails.Subscription.Customer.Phone
                        }
                    },
                    null), cancellationToken).ConfigureAwait(false);
            }
        }

        // Save user Id to customer and update property
        SubscriptionModel subscriptionModel = subscriptionWithDetails.Subscription;
        // The customer's UserId is set to the resolved user, and the handler returns the updated
        // customer model.
        var customerModel = await customerCommandHandler.HandleAsync(
            new CustomerCommand<CustomerChangeUserIdRequest>(
                new CustomerIdentifier(subscriptionWithDetails.Subscription.Customer.Id),
                new CustomerChangeUserIdRequest
                {
                    UserId = user.Id
                },
                null), cancellationToken).ConfigureAwait(false);
        // Replacing the in-memory customer lets the following account lookup and account creation
        // read the new UserId.
        subscriptionModel.Customer = customerModel;
    }

    /// <summary>
    /// Creates an external account for the customer with a license tied to this subscription, then
    /// stores the new account id on both the customer and the subscription.
    /// </summary>
    private async Task<AccountModel> CreateLucidAccountAsync(SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken)
    {
        var distributorId = await GetLucidDistributorIdAsync(subscriptionWithDetails).ConfigureAwait(false);
        await customerQueryHandler.HandleAsync(new CustomerGetByIdWithMetadataQuery
        {
            Id = subscriptionWithDetails.Subscription.Customer.Id
        }, cancellationToken).ConfigureAwait(false);
        // The customer fields are copied from the subscription's customer, and the license gets
        // the distributor id (possibly null), a type derived from the product and an expiration
        // date worked out by GetExpirationDate.
        AccountModel lucidAccount = await lucidAccountWebClient.HandleAsync(new AccountCommand<AccountCreateRequest>(
            new AccountIdentifier(),
            new AccountCreateRequest
            {
                Customer = new AccountCustomerModel
                {
                    Id = subscriptionWithDetails.Subscription.Customer.Id,
                    UserId = subscriptionWithDetails.Subscription.Customer.UserId,
                    Name = new PersonNameModel
                    {
                        FirstName = subscriptionWithDetails.Subscription.Customer.Name.FirstName,
                        LastName = subscriptionWithDetails.Subscription.Customer.Name.LastName
                    },
                    Email = subscriptionWithDetails.Subscription.Customer.Email,
                    Phone = subscriptionWithDetails.Subscription.Customer.Phone,
                    Company = subscriptionWithDetails.Subscription.Customer.Company,
                    ReferralCode = subscriptionWithDetails.Subscription.Customer.ReferralCode
                },
                License = new AccountCreateLicenseRequest
                {
                    DistributorId = distributorId,
                    Type = GetLucidLicenseType(subscriptionWithDetails.Subscription.SoftwareProduct),
                    SubscriptionId = subscriptionWithDetails.Subscription.Id,
                    ExpirationDate = GetExpirationDate(subscriptionWithDetails)
                }
            },
            null), cancellationToken).ConfigureAwait(false);
        // The customer record gets the new account id, so a later run finds it in customer
        // metadata and updates the account instead of creating one.
        await customerCommandHandler.HandleAsync(new CustomerCommand<CustomerChangeLucidAccountIdRequest>(
            new CustomerIdentifier
            {
                Id = subscriptionWithDetails.Subscription.Customer.Id,
            },
            new CustomerChangeLucidAccountIdRequest
            {
                LucidAccountId = lucidAccount.Id,
            },
            null), cancellationToken).ConfigureAwait(false);
        // The subscription's license id is set to the account id itself, which
        // UpdateLucidAccountAsync later compares against the link id.
        await subscriptionCommandHandler.HandleAsync(new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
            new SubscriptionIdentifier
            {
                Id = subscriptionWithDetails.Subscription.Id,
            },
            new SubscriptionChangeLicenseIdRequest
            {
                LicenseId = lucidAccount.Id,
            },
            null), cancellationToken).ConfigureAwait(false);
        // Setting the in-memory link id is what ProcessAsync records on the import aggregate after
        // this call returns.
        subscriptionWithDetails.CustomerMetadata.LinkAccountId = lucidAccount.Id;
        return lucidAccount;
    }

    /// <summary>
    /// Picks the license expiration date from subscription state, with a fixed fallback date for
    /// any case that has no usable date.
    /// </summary>
    private DateTime GetExpirationDate(SubscriptionWithDetailsModel subscriptionWithDetails)
    {
        // Termination is checked before the demo flag, so a terminated demo also gets the fallback
        // date.
        if (subscriptionWithDetails.Metadata.Terminated) return new DateTime(2000, 01, 01);
        // Demo subscriptions use their demo expiration date and never reach the billing-status
        // checks below.
        if (subscriptionWithDetails.Metadata.IsDemo)
        {
            return subscriptionWithDetails.Metadata.DemoExpirationDate ?? new DateTime(2000, 01, 01);
        }

        // Active or on-hold subscriptions expire at the next billing date, so an active
        // subscription with a next billing date gets that exact date, and a null date gets the
        // fallback.
        if (subscriptionWithDetails.Subscription.Status == "active" ||
            subscriptionWithDetails.Subscription.Status == "on_hold")
        {
            return subscriptionWithDetails.Subscription.Payment.NextBillingDate ?? new DateTime(2000, 01, 01);
        }

        // Past-due subscriptions expire at the last billing date; a null value gives the fallback.
        if (subscriptionWithDetails.Subscription.Status == "past_due")
        {
            return subscriptionWithDetails.Subscription.Payment.LastBillingDate ?? new DateTime(2000, 01, 01);
        }

        // Every other status, and any unknown one, gets the fallback date.
        return new DateTime(2000, 01, 01);
    }

    /// <summary>
    /// Maps the subscription's product library name to a distributor id through a cached query.
    /// </summary>
    private async Task<string> GetLucidDistributorIdAsync(SubscriptionWithDetailsModel subscriptionWithDetails)
    {
        // An empty or null library name yields a null distributor id without calling the query.
        if (string.IsNullOrEmpty(subscriptionWithDetails.Metadata.Software.LinkProductLibrary)) return null;
        var distributorId = await chargifyLucidDistributorQueryHandler.HandleAsync(
            new ChargifyLucidDistributorGetIdByNameFromCacheQuery
            {
                Name = subscriptionWithDetails.Metadata.Software.LinkProductLibrary
            }).ConfigureAwait(false);
        return distributorId;
    }

    /// <summary>
    /// Runs the import steps against a Running import aggregate and records either the new account
    /// id and completion, or an error and a license-error flag.
    /// </summary>
    private async Task<SubscriptionLucidImportModel> ProcessAsync(SubscriptionLucidImportModel model,
        SubscriptionWithDetailsModel subscriptionWithDetails,
        CancellationToken cancellationToken = default)
    {
        // Reloads by the model's Id and ETag so the aggregate matches the version just written by
        // the caller.
        ZettaVision.CloudCore.Domain.AggregateWithMetadata<SubscriptionLucidImportAggregate>
            subscriptionLucidImportAggregate =
                await subscriptionLucidImportRepository.LoadAsync(
                        new SubscriptionLucidImportIdentifier(model.Id, model.ETag), cancellationToken)
                    .ConfigureAwait(false);

        // This check sits outside the try block, so a non-Running import throws to the caller and
        // nothing is recorded as an error.
        if (subscriptionLucidImportAggregate.Aggregate.Status !=
            Common.Models.ProcessStatusEnum.Running)
            throw new InvalidOperationException("Status must be running to process");

        try
        {
            // Order matters: the user must be resolved before the account lookup by UserId, and
            // both must come before the branch that reads LinkAccountId.
            await AddUserToCustomerIfNeededAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);

            await AddLucidAccountIdToCustomerWithMatchingUserIdIfNeededAsync(subscriptionWithDetails, 
                cancellationToken).ConfigureAwait(false);

            // An empty link id after both steps means no account is known for this customer, so
            // one is created.
            if (string.IsNullOrEmpty(subscriptionWithDetails.CustomerMetadata.LinkAccountId))
            {
                await CreateLucidAccountAsync(subscriptionWithDetails, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // With a known link id, the account is loaded to check ownership and to get the
                // ETag for the license change.
                AccountModel lucidAccount = await lucidAccountWebClient
                    .HandleAsync(new AccountGetByIdQuery
                        {
                            Id = subscriptionWithDetails.CustomerMetadata.LinkAccountId
                        }
                        , cancellationToken).ConfigureAwait(false);

                // An account whose license belongs to a different subscription makes this run
                // fail, and the catch block records the failure as an import error.
                if (lucidAccount.License.SubscriptionId != subscriptionWithDetails.Subscription.Id)
                    throw new Exception(
                        $"This subscription cannot be synced into BRATALOR Link System. Duplicate Link Subscription. There can only be one Link Subscription in a Customer Record.");

                // The account license is refreshed from the current subscription state.
                await UpdateLucidAccountAsync(lucidAccount, subscriptionWithDetails, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Both branches leave the link id in subscription details, and that value is recorded
            // on the import aggregate.
            subscriptionLucidImportAggregate.Aggregate.Apply(
                new SubscriptionLucidImportSetLucidAccountIdRequest
                {
                    LucidAccountId = subscriptionWithDetails.CustomerMetadata.LinkAccountId
                });

            // Persisting here saves the account id even if a later step of this run fails.
            model = await subscriptionLucidImportRepository.UpdateAsync(subscriptionLucidImportAggregate,
                model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            SubscriptionLucidImportPropertyCalculator.AddProperties(model);

            // Reloading after the update gives the error or completion update below the stored
            // version with its current ETag.
            subscriptionLucidImportAggregate = await subscriptionLucidImportRepository
                .LoadAsync(new SubscriptionLucidImportIdentifier(model.Id, model.ETag), cancellationToken)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any failure in the steps above, including the duplicate check, is turned into an
            // error on the import instead of propagating; an exception thrown inside this catch
            // block still propagates.
            subscriptionLucidImportAggregate.Aggregate.Apply(new SubscriptionLucidImportErrorRequest
            {
                Error = Central.Cloud.Domain.Common.Exceptions.ExceptionToErrorConverter.Convert(ex, true)
            });
            model = await subscriptionLucidImportRepository.UpdateAsync(subscriptionLucidImportAggregate,
                model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            SubscriptionLucidImportPropertyCalculator.AddProperties(model);

            // Marks the subscription's license as errored and clears both waiting flags.
            await subscriptionCommandHandler.HandleAsync(
                new SubscriptionCommand< SubscriptionChangeLicenseErrorPropertiesRequest>(
                    new SubscriptionIdentifier
                    {
                        Id = subscriptionWithDetails.Subscription.Id,
                    },
                    new SubscriptionChangeLicenseErrorPropertiesRequest()
                    {
                        LicenseError = true,
                        WaitingOnPrescription = false,
                        WaitingOnCredentials = false
                    },
                    null), cancellationToken).ConfigureAwait(false);

            // Returns early, so the completion request is never applied to an import that failed.
            return model;
        }

        // On success the license-error flag is cleared, along with both waiting flags.
        await subscriptionCommandHandler.HandleAsync(
            new SubscriptionCommand< SubscriptionChangeLicenseErrorPropertiesRequest>(
                new SubscriptionIdentifier
                {
                    Id = subscriptionWithDetails.Subscription.Id,
                },
                new SubscriptionChangeLicenseErrorPropertiesRequest()
                {
                    LicenseError = false,
                    WaitingOnPrescription = false,
                    WaitingOnCredentials = false
                },
                null), cancellationToken).ConfigureAwait(false);

        // Completion is applied to the aggregate reloaded after the account-id update, then
        // persisted.
        subscriptionLucidImportAggregate.Aggregate.Apply(new SubscriptionLucidImportCompletedRequest());
        model = await subscriptionLucidImportRepository.UpdateAsync(subscriptionLucidImportAggregate,
            model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        SubscriptionLucidImportPropertyCalculator.AddProperties(model);

        return model;
    }

    /// <summary>
    /// Pushes the current license state to an existing account and makes sure the subscription's
    /// license id points at that account.
    /// </summary>
    private async Task UpdateLucidAccountAsync(AccountModel lucidAccount,
        SubscriptionWithDetailsModel subscriptionWithDetails, CancellationToken cancellationToken)
    {
        // RequiredStringValidator makes sure a link id is present, since it becomes the
        // subscription's license id below.
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(
            subscriptionWithDetails.CustomerMetadata.LinkAccountId, nameof(subscriptionWithDetails.CustomerMetadata.LinkAccountId));
        var distributorId = await GetLucidDistributorIdAsync(subscriptionWithDetails).ConfigureAwait(false);
        // Expiration, distributor and type are recomputed from the subscription, matching the
        // values used when an account is created.
        var request = new AccountChangeLicenseRequest
        {
            ExpirationDate = GetExpirationDate(subscriptionWithDetails),
            DistributorId = distributorId,
            Type = GetLucidLicenseType(subscriptionWithDetails.Subscription.SoftwareProduct),
        };

        // The account's ETag is passed along with its id, so the change targets the version loaded
        // in ProcessAsync.
        await lucidAccountWebClient.HandleAsync(new AccountCommand<AccountChangeLicenseRequest>(
            new AccountIdentifier
            {
                Id = lucidAccount.Id,
                ETag = lucidAccount.ETag
            },
            request,
            null), cancellationToken).ConfigureAwait(false);

        // The subscription is written only when its stored license id differs from the link id,
        // which avoids a write when they already match.
        if(subscriptionWithDetails.Metadata.Software.LicenseId != subscriptionWithDetails.CustomerMetadata.LinkAccountId) {
            await subscriptionCommandHandler.HandleAsync(new SubscriptionCommand<SubscriptionChangeLicenseIdRequest>(
                new SubscriptionIdentifier
                {
                    Id = subscriptionWithDetails.Subscription.Id,
                },
                new SubscriptionChangeLicenseIdRequest
                {
                    LicenseId = subscriptionWithDetails.CustomerMetadata.LinkAccountId,
                },
                null), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Maps the two accepted product ids to license types.
    /// </summary>
    private AccountLicenseTypeEnum GetLucidLicenseType(SubscriptionSoftwareProductModel softwareProduct)
    {
        if (softwareProduct.Id == "link_business") return AccountLicenseTypeEnum.Business;
        if (softwareProduct.Id == "link_personal") return AccountLicenseTypeEnum.Personal;

        // Any other product id throws; the HandleAsync product checks normally stop such
        // subscriptions before this point.
        throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException(
            "Account license type not found: " + softwareProduct.Id);
    }

    /// <summary>
    /// Stops a non-forced rerun while the import is locked.
    /// </summary>
    private void ValidateLock(
        ZettaVision.CloudCore.Domain.AggregateWithMetadata<SubscriptionLucidImportAggregate> aggregateWithMetadata)
    {
        // Whether the import is locked depends on its status, the time of its last change and the
        // current UTC time, all passed to the property calculator.
        if (SubscriptionLucidImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status,
                aggregateWithMetadata.AggregateInfo.LastModifiedDate,
                DateTime.UtcNow))
        {
            throw new InvalidOperationException(
                "Cannot Run when it is locked. Wait for the lock to expire or set force to true");
        }
    }
}
