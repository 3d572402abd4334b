/*
 * Runs account commands: one creation and six kinds of change, each returning the stored model
 * with derived license fields added. Creation validates the request and checks that the customer
 * id, subscription id and user id are unused and that the user and distributor exist. It then
 * generates an id, builds the aggregate, inserts it and updates the user's roles. Each change
 * loads the aggregate with the command's identifier, runs the checks that change needs, applies
 * the request and saves with UpdateAsync, passing the request and the acting user id. Every path
 * ends with AccountPropertyCalculator.AddProperties on the returned model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands
{
    public class AccountCommandHandler : IAccountCommandHandler
    {
        private readonly IAccountIdGenerator accountIdGenerator;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAccountRepository accountRepository;
        private readonly IPhoneValidator phoneValidator;
        private readonly IUserReader userReader;
        private readonly UserRoleUpdater userRoleUpdater;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IClientReader clientReader;
        private readonly ILanguageQueryHandler languageQueryHandler;

        public AccountCommandHandler(IAccountRepository accountRepository, IAccountReader accountReader, IAccountQueryHandler accountQueryHandler, IPhoneValidator phoneValidator, IAccountIdGenerator accountIdGenerator, IUserReader userReader, UserRoleUpdater userRoleUpdater, IDistributorQueryHandler distributorQueryHandler, IClientReader clientReader, ILanguageQueryHandler languageQueryHandler)
        {
            this.accountRepository = accountRepository;
            this.accountReader = accountReader;
            this.accountQueryHandler = accountQueryHandler;
            this.phoneValidator = phoneValidator;
            this.accountIdGenerator = accountIdGenerator;
            this.userReader = userReader;
            this.userRoleUpdater = userRoleUpdater;
            this.distributorQueryHandler = distributorQueryHandler;
            this.clientReader = clientReader;
            this.languageQueryHandler = languageQueryHandler;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // The three null checks run before any lookup, so a request missing its customer or
            // license fails without touching storage.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            if (command.Request.Customer == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Customer));
            }

            if (command.Request.License == null)
            {
                throw new ArgumentNullException(nameof(command.Request.License));
            }

            // The normalized email is written back into the request, so both the aggregate and the
            // InsertAsync call receive the normalized form.
            command.Request.Customer.Email = EmailValidator.NormalizeAndValidate(command.Request.Customer.Email, nameof(command.Request.Customer.Email));
            // Uniqueness is checked for customer id, subscription id and user id in that order;
            // each check throws on a match, so the later checks do not run.
            await this.ValidateUniqueCustomerIdAsync(command.Request.Customer.Id).ConfigureAwait(false);
            await this.ValidateUniqueSubscriptionIdAsync(command.Request.License.SubscriptionId).ConfigureAwait(false);
            await this.ValidateUniqueUserIdAsync(command.Request.Customer.UserId).ConfigureAwait(false);
            // The result is discarded; any exception from the user lookup stops creation before
            // anything is written.
            await this.userReader.HandleAsync(new UserGetByIdQuery {Id = command.Request.Customer.UserId}, cancellationToken).ConfigureAwait(false);
            // An empty DistributorId fails at this validator rather than inside the distributor
            // query.
            RequiredStringValidator.Validate(command.Request.License.DistributorId, nameof(command.Request.License.DistributorId));
            await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery {Id = command.Request.License.DistributorId}, cancellationToken).ConfigureAwait(false);

            // The id is requested only after every check above has passed. It is written into the
            // command's identifier, which the aggregate constructor then reads.
            command.Identifier.Id = await this.accountIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);
            var aggregate = new AccountAggregate(command.Identifier, command.Request);

            var model = await this.accountRepository
                .InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            // Roles are updated only after the insert returns; if the insert throws, this call is
            // never reached.
            await this.userRoleUpdater.UpdateRolesAsync(command.Request.Customer.UserId, cancellationToken).ConfigureAwait(false);
            
            // Called without a time, so status is measured at the moment the command finishes.
            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Changing a license needs an ETag and, when the distributor changes, a distributor the
        /// query can fetch; the new values are applied by the license entity.
        /// </summary>
        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLicenseRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is required before loading; it travels in the identifier to LoadAsync and
            // from there to UpdateAsync.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            RequiredStringValidator.Validate(command.Request.DistributorId, nameof(command.Request.DistributorId));

            // The distributor is looked up only when its id differs from the stored one, so
            // keeping the same distributor skips the query. Any exception from the query stops the
            // change before Apply.
            if (command.Request.DistributorId != aggregateWithMetadata.Aggregate.License.DistributorId)
            {
                await this.distributorQueryHandler
                    .HandleAsync(new DistributorGetByIdQuery {Id = command.Request.DistributorId}, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Apply changes the loaded aggregate in memory; nothing is stored until UpdateAsync.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeBusinessProfileAndReportSettingsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // No extra checks here: the settings entity takes the report settings, and the value
            // object validates each business profile link.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeCustomerRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The phone is normalized only when it differs from the stored value. A new non-empty
            // number is converted to E.164 by the phone validator, an empty string becomes null,
            // and an unchanged number is passed on as sent.
            if (command.Request.Phone != aggregateWithMetadata.Aggregate.Customer.Phone)
            {
                if (!string.IsNullOrEmpty(command.Request.Phone))
                {
                    command.Request.Phone = this.phoneValidator.NormalizeAndValidateE164(command.Request.Phone);
                }
                else
                {
                    command.Request.Phone = null;
                }
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeMasterClientIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // A null or empty MasterClientId skips the lookup and clears the value, because the
            // aggregate stores empty as null. Otherwise the client is queried with both this
            // account's id and the client id, and any exception from that query stops the change.
            if (!string.IsNullOrEmpty(command.Request.MasterClientId))
            {
                await this.clientReader
                    .HandleAsync(new ClientGetByIdQuery {AccountId = command.Identifier.Id, Id = command.Request.MasterClientId}, cancellationToken)
                    .ConfigureAwait(false);
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeLanguageIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is cleared rather than required; this change and the device-limit exemption
            // are the two that load and update without one.
            command.Identifier.ETag = null;

            // The language is checked before the aggregate is loaded, so an unpublished language
            // fails without a repository read.
            await this.ValidateLanguageAsync(command.Request.LanguageId, cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        public async Task<AccountModel> HandleAsync(AccountCommand<AccountChangeExemptFromDeviceLimitRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // As in the language change, any ETag sent is dropped before the load.
            command.Identifier.ETag = null;

            var aggregateWithMetadata = await this.accountRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.accountRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(false);

            AccountPropertyCalculator.AddProperties(model);

            return model;
        }

        /// <summary>
        /// Requires a non-empty id, fetches the language and rejects it unless Published is true.
        /// </summary>
        private async Task ValidateLanguageAsync(string languageId, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(languageId, nameof(languageId));

            var language = await this.languageQueryHandler
                .HandleAsync(new LanguageGetByIdQuery{Id = languageId}, cancellationToken)
                .ConfigureAwait(false);

            if (!language.Published)
            {
                throw new InvalidOperationException($"Cannot set account language id to an a non-published language");
            }
        }
        
        /// <summary>
        /// Tests uniqueness by lookup. When no account has this customer id, the query is expected
        /// to throw ObjectNotFoundException, which is caught and means the id is free. If the query
        /// returns, ObjectAlreadyExistsException is thrown; the catch block does not handle that
        /// type, so it reaches the caller.
        /// </summary>
        private async Task ValidateUniqueCustomerIdAsync(string customerId)
        {
            RequiredStringValidator.Validate(customerId, nameof(customerId));

            try
            {
                await this.accountQueryHandler
                    .HandleAsync(new AccountGetByCustomerIdQuery {CustomerId = customerId})
                    .ConfigureAwait(false);

                throw new ObjectAlreadyExistsException($"Account with CustomerId {customerId} already exist.");
            }
            catch (ObjectNotFoundException)
            {
                // Unique, OK!
            }
        }

        /// <summary>
        /// Same pattern as the customer id check, keyed on subscription id.
        /// </summary>
        private async Task ValidateUniqueSubscriptionIdAsync(string subscriptionId)
        {
            RequiredStringValidator.Validate(subscriptionId, nameof(subscriptionId));
            
            try
            {
                await this.accountQueryHandler.HandleAsync(new AccountGetBySubscriptionIdQuery {SubscriptionId = subscriptionId})
                    .ConfigureAwait(false);

                throw new ObjectAlreadyExistsException($"Account with SubscriptionId {subscriptionId} already exist.");
            }
            catch (ObjectNotFoundException)
            {
                // Unique, OK!
            }
        }

        /// <summary>
        /// Same pattern again, keyed on user id, so creation is refused for a user who already has
        /// an account.
        /// </summary>
        private async Task ValidateUniqueUserIdAsync(string userId)
        {
            RequiredStringValidator.Validate(userId, nameof(userId));

            try
            {
                await this.accountQueryHandler.HandleAsync(new AccountGetByUserIdQuery {UserId = userId}).ConfigureAwait(false);

                throw new ObjectAlreadyExistsException($"Account with UserId {userId} already exist.");
            }
            catch (ObjectNotFoundException)
            {
                // Unique, OK!
            }
        }
    }
}
