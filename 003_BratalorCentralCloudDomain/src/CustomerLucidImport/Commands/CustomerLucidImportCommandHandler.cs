/*
 * Runs a customer import against a linked Lucid account. An add or rerun first loads the customer
 * with its metadata. It then inserts a new import aggregate, or updates the existing one, with the
 * customer's last-modified date. It then hands both models to ProcessAsync. ProcessAsync makes
 * sure the customer has a user, pushes changed customer details to the linked Lucid account,
 * records the account id and marks the import completed. A failure in those steps is saved on the
 * aggregate as an error. Every repository write returns a model with a new ETag, so the aggregate
 * is reloaded by id and that ETag before it is changed again.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Aggregate;
    using CalculatedProperties;
    using Common.Exceptions;
    using Infrastructure;
    using Lucid.Cloud.Domain.Account.Commands;
    using Lucid.Cloud.Domain.Account.Commands.Requests;
    using Lucid.Cloud.Domain.Account.Models;
    using Lucid.Cloud.Domain.Account.Queries;
    using Lucid.Cloud.Domain.Common.Models;
    using Lucid.WebClient.Domain.Account;
    using Models;
    using Queries;
    using Requests;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using Customer.Commands;
    using Customer.Commands.Requests;
    using Customer.Models;
    using Customer.Queries;
    using User.Commands;
    using User.Commands.Request;
    using User.Queries;
    using ZettaVision.CloudCore.Domain.User.Commands;
    using ZettaVision.CloudCore.Domain.User.Commands.Requests;
    using ZettaVision.CloudCore.Domain.User.Models;
    using ZettaVision.CloudCore.Domain.User.Queries;

    /// <summary>
    ///     Handler for commands
    /// </summary>
    public class CustomerLucidImportCommandHandler : ICustomerLucidImportCommandHandler
    {
        /// <summary>
        ///     The lucid account web client
        /// </summary>
        private readonly IAccountWebClient accountWebClient;

        /// <summary>
        ///     The customer lucid import query handler
        /// </summary>
        private readonly ICustomerLucidImportQueryHandler customerLucidImportQueryHandler;

        /// <summary>
        ///     The customer lucid import repository (can submit customer lucid import commands)
        /// </summary>
        private readonly ICustomerLucidImportRepository customerLucidImportRepository;

        /// <summary>
        ///     Creates a new instance of <see cref="CustomerLucidImportCommandHandler" />
        /// </summary>
        public CustomerLucidImportCommandHandler(ICustomerLucidImportRepository customerLucidImportRepository,
            ICustomerLucidImportQueryHandler customerLucidImportQueryHandler,
            IAccountWebClient accountWebClient, ICustomerQueryHandler customerQueryHandler,
            ICustomerCommandHandler customerCommandHandler, IUserQueryHandler userQueryHandler,
            IUserCommandHandler userCommandHandler)
        {
            // The collaborators are stored as given, without null checks. The handler keeps no
            // other state, so one instance can serve calls with different commands.
            this.customerLucidImportRepository = customerLucidImportRepository;
            this.customerLucidImportQueryHandler = customerLucidImportQueryHandler;
            this.accountWebClient = accountWebClient;
            this.customerQueryHandler = customerQueryHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.userQueryHandler = userQueryHandler;
            this.userCommandHandler = userCommandHandler;
            this.userQueryHandler = userQueryHandler;
        }

        /// <summary>
        ///     The customer query handler for getting
        /// </summary>
        private readonly ICustomerQueryHandler customerQueryHandler;

        /// <summary>
        ///     The customer command handler for editing a customer
        /// </summary>
        private readonly ICustomerCommandHandler customerCommandHandler;

        /// <summary>
        ///     The user query handler for getting a user by id or email
        /// </summary>
        private readonly IUserQueryHandler userQueryHandler;

        /// <summary>
        ///     The user command handler for adding a user
        /// </summary>
        private readonly IUserCommandHandler userCommandHandler;
        
        /// <inheritdoc />
        /// <exception cref="ArgumentNullException">Command is null</exception>
        public async Task<CustomerLucidImportModel> HandleAsync(
            CustomerLucidImportCommand<CustomerLucidImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            // The add request has no fields, but a null one is still rejected before anything is
            // read or written.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Only the id is required for an add, because no stored version exists yet to match an
            // ETag against.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            
            // The same id is used to look up the customer and, below, as the import aggregate's
            // id, so an import record is keyed by its customer's id.
            CustomerWithMetadataModel customerWithMetadata = await this.customerQueryHandler.HandleAsync(
                new CustomerGetByIdWithMetadataQuery
                {
                    Id = command.Identifier.Id
                }, cancellationToken).ConfigureAwait(false);

            // The customer's last-modified date is captured now, as it was when the import
            // started; later edits to the customer do not change this value.
            CustomerLucidImportAddForAggregateRequest aggregateRequest = new CustomerLucidImportAddForAggregateRequest
            {
                CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate
            };
            
            CustomerLucidImportAggregate aggregate = new CustomerLucidImportAggregate(command.Identifier, aggregateRequest);

            // The aggregate is stored before any processing, so a later failure still leaves a
            // record that ProcessAsync marks with an error. ProcessAsync throws unless the stored
            // status is Running, so this relies on a new aggregate starting in that state.
            CustomerLucidImportModel customerLucidImportModel = await this.customerLucidImportRepository.InsertAsync(aggregate,
                command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);

            // Calculated properties are added to each model the repository returns before that
            // model is used or returned.
            CustomerLucidImportPropertyCalculator.AddProperties(customerLucidImportModel);

            // ProcessAsync reloads the aggregate using this model's id and ETag, so it must
            // receive the model returned by the insert, not one from earlier.
            customerLucidImportModel =
                await ProcessAsync(customerLucidImportModel, customerWithMetadata, cancellationToken).ConfigureAwait(false);

            return customerLucidImportModel;
        }
        
        /// <inheritdoc />
        /// <exception cref="ArgumentNullException">Command is null</exception>
        public async Task<CustomerLucidImportModel> HandleAsync(
            CustomerLucidImportCommand<CustomerLucidImportRerunRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            // Unlike add, the ETag is required here because an existing aggregate is loaded
            // through this identifier.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            CustomerWithMetadataModel customerWithMetadata = await this.customerQueryHandler.HandleAsync(
                new CustomerGetByIdWithMetadataQuery
                {
                    Id = command.Identifier.Id
                }, cancellationToken).ConfigureAwait(false);

            AggregateWithMetadata<CustomerLucidImportAggregate> aggregateWithMetadata = await this.customerLucidImportRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // With Force set, the lock check is skipped and a rerun can start even while the lock
            // from a recent run is still active.
            if (!command.Request.Force)
            {
                // The check uses the stored status, the last-modified date and the current UTC
                // time, and throws if the import is still locked.
                ValidateLock(aggregateWithMetadata);
            }

            // The rerun takes a fresh snapshot of the customer's last-modified date and passes
            // Force on to the aggregate as well.
            CustomerLucidImportRerunForAggregateRequest aggregateRequest = new CustomerLucidImportRerunForAggregateRequest
            {
                CustomerLastModifiedDate = customerWithMetadata.Customer.AggregateInfo.LastModifiedDate,
                Force = command.Request.Force
            };

            // Apply only changes the aggregate in memory; the UpdateAsync call below is what saves
            // it.
            aggregateWithMetadata.Aggregate.Apply(aggregateRequest);
            
            CustomerLucidImportModel customerLucidImportModel =
                await this.customerLucidImportRepository.UpdateAsync(aggregateWithMetadata,
                    command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
            
            CustomerLucidImportPropertyCalculator.AddProperties(customerLucidImportModel);

            customerLucidImportModel =
                await ProcessAsync(customerLucidImportModel, customerWithMetadata, cancellationToken).ConfigureAwait(false);

            return customerLucidImportModel;
        }
        
        /// <summary>
        ///     Processes the model, changing the status etc
        /// </summary>
        /// <param name="model">The model to process</param>
        /// <param name="customerWithMetadata">The customer to process for</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <exception cref="InvalidOperationException">If the current status is not "running"</exception>
        private async Task<CustomerLucidImportModel> ProcessAsync(CustomerLucidImportModel model, CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken = default)
        {
            // The aggregate is loaded again rather than taken from the caller, because the caller
            // holds only the model returned by the last write, with its ETag.
            AggregateWithMetadata<CustomerLucidImportAggregate> aggregateWithMetadata = await customerLucidImportRepository
                .LoadAsync(new CustomerLucidImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

            // This guards against processing an import whose stored state is not Running, for
            // example one that has already completed or failed.
            if (aggregateWithMetadata.Aggregate.Status != Common.Models.ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be running to process");
            }

            // Any exception from linking the user, syncing the account or saving the account id is
            // caught. It is saved on the aggregate, and the model is returned instead of the
            // exception being thrown.
            try
            {
                // This step runs first because it may replace customerWithMetadata.Customer with
                // the updated customer. The account sync below then compares against that updated
                // customer.
                await AddUserToCustomerIfNeededAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
                // Account details are synced only when the customer has a linked account id;
                // otherwise the import goes straight to recording the id.
                if (!string.IsNullOrEmpty(customerWithMetadata.Metadata.LinkAccountId))
                {
                    await UpdateLucidAccountAsync(customerWithMetadata, cancellationToken).ConfigureAwait(false);
                }
                
                // The link id is passed as is, so when no account is linked, the null or empty
                // value is what the aggregate receives.
                aggregateWithMetadata.Aggregate.Apply(new CustomerLucidImportSetLucidAccountIdRequest
                {
                    LucidAccountId = customerWithMetadata.Metadata.LinkAccountId
                });

                // The user who last modified the model is reused, so the processing writes are
                // attributed to the user who created or reran the import.
                model = await this.customerLucidImportRepository
                    .UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                CustomerLucidImportPropertyCalculator.AddProperties(model);

                // The aggregate is reloaded with the ETag from the write just made, so the
                // completed request is applied to the version that was saved.
                aggregateWithMetadata = await customerLucidImportRepository
                    .LoadAsync(new CustomerLucidImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // The whole exception is turned into an ErrorModel, so the stored import shows why
                // processing failed.
                aggregateWithMetadata.Aggregate.Apply(new CustomerLucidImportErrorRequest
                {
                    Error = ExceptionToErrorConverter.Convert(exception, true)
                });

                model = await this.customerLucidImportRepository
                    .UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                CustomerLucidImportPropertyCalculator.AddProperties(model);

                // On failure the method returns here, so the completed request is never applied to
                // a failed import.
                return model;
            }

            // This point is reached only when every step in the try block succeeded. Errors thrown
            // by this final update are not caught and reach the caller.
            aggregateWithMetadata.Aggregate.Apply(new CustomerLucidImportCompletedRequest());

            model = await this.customerLucidImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);
            CustomerLucidImportPropertyCalculator.AddProperties(model);

            return model;
        }
        
        /// <summary>
        ///     Updates the customer information of the lucid account
        /// </summary>
        /// <param name="customerWithMetadata">The customer</param>
        /// <param name="cancellationToken">The cancellation token</param>
        private async Task UpdateLucidAccountAsync(CustomerWithMetadataModel customerWithMetadata, CancellationToken cancellationToken)
        {
            // The account id is checked here as well as by the caller, because the lookup below is
            // meaningless without it.
            RequiredStringValidator.Validate(customerWithMetadata.Metadata.LinkAccountId, nameof(customerWithMetadata.Metadata.LinkAccountId));
            bool accountInformationChanged = false;
            // The account is fetched so its stored customer details can be compared; its ETag is
            // reused in the change command below.
            AccountModel account = await accountWebClient.HandleAsync(new AccountGetByIdQuery
            {
                Id = customerWithMetadata.Metadata.LinkAccountId
            },cancellationToken).ConfigureAwait(false);

            string referralCode = customerWithMetadata.Customer.ReferralCode;
            
            // The else-if chain stops at the first difference it finds. The order does not affect
            // the result, because any single difference leads to the same full update. For
            // example, if the names match but the phone differs, the phone branch sets the flag.
            if (account.Customer.Name.FirstName != customerWithMetadata.Customer.Name.FirstName ||
                account.Customer.Name.LastName != customerWithMetadata.Customer.Name.LastName)
            {
                accountInformationChanged = true;
            }
            else if (account.Customer.Email != customerWithMetadata.Customer.Email)
            {
                accountInformationChanged = true;
            }
            else if (account.Customer.Phone != customerWithMetadata.Customer.Phone)
            {
                accountInformationChanged = true;
            }
            else if (account.Customer.Company != customerWithMetadata.Customer.Company)
            {
                accountInformationChanged = true;
            }
            else if (account.Customer.ReferralCode != referralCode)
            {
                accountInformationChanged = true;
            }
            
            // When all five values match, no write is sent to the account.
            if (accountInformationChanged)
            {
                // All five fields are sent from the customer together, not only the one that
                // differed, so the account ends up as a full copy of the customer's details.
                AccountChangeCustomerRequest accountChangeCustomerRequest = new AccountChangeCustomerRequest
                {
                    Name = new PersonNameModel
                    {
                        FirstName = customerWithMetadata.Customer.Name.FirstName,
                        LastName = customerWithMetadata.Customer.Name.LastName
                    },
                    Email = customerWithMetadata.Customer.Email,
                    Phone = customerWithMetadata.Customer.Phone,
                    Company = customerWithMetadata.Customer.Company,
                    ReferralCode = referralCode
                };

                // The account's id and ETag come from the fetch above and identify the account
                // this change command is sent to.
                await accountWebClient.HandleAsync(new AccountCommand<AccountChangeCustomerRequest>( new AccountIdentifier()
                {
                    Id = account.Id,
                    ETag = account.ETag
                }, accountChangeCustomerRequest), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        ///     A method for throwing an exception if this aggregate cannot be re-run due to it being locked
        /// </summary>
        /// <param name="aggregateWithMetadata">The aggregate with metadata</param>
        /// <exception cref="InvalidOperationException">Throws when not force and still locked</exception>
        private void ValidateLock(AggregateWithMetadata<CustomerLucidImportAggregate> aggregateWithMetadata)
        {
            // Locking is decided by the property calculator from the status, the last-modified
            // date and the current UTC time. This method only turns a locked result into an
            // exception.
            if (CustomerLucidImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status,
                aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
            {
                throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
            }
        }

        /// <summary>
        ///     Make sure we have a user for the customer
        /// </summary>
        /// <param name="customerWithMetadata">The customer with metadata</param>
        /// <param name="cancellationToken">The cancellation token</param>
        private async Task AddUserToCustomerIfNeededAsync(CustomerWithMetadataModel customerWithMetadata,
            CancellationToken cancellationToken = default)
        {
            // A customer that already has a user id is left unchanged, and no account or user
            // lookups are made.
            if (!string.IsNullOrEmpty(customerWithMetadata.Customer.UserId))
            {
                return;
            }

            // A user is resolved in this order: first the user recorded on the linked Lucid
            // account, then a user with the customer's email, then a newly created user.
            UserModel user = null;

            if (!string.IsNullOrEmpty(customerWithMetadata.Metadata.LinkAccountId))
            {
                AccountModel account = await accountWebClient.HandleAsync(new AccountGetByIdQuery
                {
                    Id = customerWithMetadata.Metadata.LinkAccountId
                }, cancellationToken).ConfigureAwait(false);

                // An account with no user id falls through to the email lookup below.
                if (!string.IsNullOrEmpty(account.Customer.UserId))
                {
                    user = await userQueryHandler.HandleAsync(new UserGetByIdQuery {Id = account.Customer.UserId}, cancellationToken)
                        .ConfigureAwait(false);
                }
            }

            if (user == null)
            {
                try
                {
                    // The email is lowercased for the lookup. Only ObjectNotFoundException leads
                    // to creating a user; any other error passes up to the catch in ProcessAsync.
                    user = await userQueryHandler.HandleAsync(new UserGetByEmailQuery
                    {
                        Email = customerWithMetadata.Customer.Email.ToLowerInvariant()
                    }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // The new user gets the customer's email as stored, without lowercasing, along
                    // with the customer's first name, last name and phone as contact details.
                    user = await userCommandHandler.HandleAsync(new UserCommand<UserCreateExtendedRequest>(new UserIdentifier(),
                        new UserCreateExtendedRequest
                        {
                            Request = new UserCreateRequest
                            {
                                Email = customerWithMetadata.Customer.Email
                            },
                            ContactInfo = new UserChangeContactInfoRequest
                            {
                                GivenName = customerWithMetadata.Customer.Name.FirstName,
                                FamilyName = customerWithMetadata.Customer.Name.LastName,
                                Phone = customerWithMetadata.Customer.Phone
                            }
                        }), cancellationToken).ConfigureAwait(false);
                }
            }

            // The customer's user id is set to the resolved user. The returned customer replaces
            // the one held in customerWithMetadata, so the later steps in ProcessAsync see the
            // updated customer.
            customerWithMetadata.Customer = await customerCommandHandler.HandleAsync(
                    new CustomerCommand<CustomerChangeUserIdRequest>(new CustomerIdentifier(customerWithMetadata.Customer.Id),
                        new CustomerChangeUserIdRequest
                        {
                            UserId = user.Id
                        }), cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
