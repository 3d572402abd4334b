/*
 * Carries out create, change and remove commands for service groups that belong to an account.
 * Each command is checked before the repository is touched. Create confirms the account can be
 * read, that the group name is free in that account and that every listed service exists, then
 * draws a new id and inserts the aggregate. Change loads the stored aggregate by identifier and
 * ETag, repeats the name and service checks only for values that differ, applies the request and
 * updates. Remove deletes by identifier.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands
{
    public class AccountServiceGroupCommandHandler : IAccountServiceGroupCommandHandler
    {
        private readonly IAccountServiceGroupRepository accountServiceGroupRepository;
        private readonly IAccountServiceGroupQueryHandler accountServiceGroupQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountServiceGroupIdGenerator accountServiceGroupIdGenerator;
        private readonly IServiceQueryHandler serviceQueryHandler;

        public AccountServiceGroupCommandHandler(
            IAccountServiceGroupRepository accountServiceGroupRepository,
            IAccountServiceGroupQueryHandler accountServiceGroupQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            IAccountServiceGroupIdGenerator accountServiceGroupIdGenerator,
            IServiceQueryHandler serviceQueryHandler)
        {
            this.accountServiceGroupRepository = accountServiceGroupRepository;
            this.accountServiceGroupQueryHandler = accountServiceGroupQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.accountServiceGroupIdGenerator = accountServiceGroupIdGenerator;
            this.serviceQueryHandler = serviceQueryHandler;
        }

        public async Task<AccountServiceGroupModel> HandleAsync(AccountServiceGroupCommand<AccountServiceGroupCreateRequest> command, 
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Only the account id is required here; the group id is assigned below.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // The loaded account is discarded; the call only lets a failed lookup stop creation
            // before any id is drawn.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery{ Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);
            await ValidateNameIsNotInUseAsync(command.Identifier.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateServiceIdsAsync(command.Request.ServiceIds, cancellationToken).ConfigureAwait(false);

            // The id is drawn after every check passes and written back into the identifier, so
            // both the aggregate and the insert carry it.
            command.Identifier.Id = await accountServiceGroupIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);

            var entity = new AccountServiceGroupAggregate(command.Identifier, command.Request);

            return await accountServiceGroupRepository.InsertAsync(entity, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountServiceGroupModel> HandleAsync(AccountServiceGroupCommand<AccountServiceGroupChangeRequest> command, 
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Change needs a non-empty ETag in the identifier before loading.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var loaded = await accountServiceGroupRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The comparison ignores case, so renaming "Sales" to "sales" skips the uniqueness
            // lookup, while "Sales" to "Support" runs it.
            if (!string.Equals(loaded.Aggregate.Name, command.Request.Name, global::System.StringComparison.InvariantCultureIgnoreCase))
                await ValidateNameIsNotInUseAsync(loaded.Aggregate.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);

            // Both sides are copied to lists and compared with ListMatcher; the services are
            // checked only when that comparison reports a difference.
            if (!ListMatcher.Equals(loaded.Aggregate.ServiceIds?.ToList(), command.Request.ServiceIds?.ToList()))
                await ValidateServiceIdsAsync(command.Request.ServiceIds, cancellationToken).ConfigureAwait(false);
            
            // Apply runs only after both checks, so a rejected request leaves the loaded aggregate
            // unchanged.
            loaded.Aggregate.Apply(command.Request);

            return await accountServiceGroupRepository.UpdateAsync(loaded, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task HandleAsync(AccountServiceGroupCommand<AccountServiceGroupRemoveRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Nothing in the request is read beyond the null check; the identifier alone selects
            // what is deleted.
            await accountServiceGroupRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the name lookup as an existence test. A found group means the name is taken, and
        /// only an ObjectNotFoundException from the lookup counts as a free name.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string accountId, string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(name, nameof(name));

            try
            {
                await accountServiceGroupQueryHandler.HandleAsync(new AccountServiceGroupGetByNameQuery
                {
                    AccountId = accountId,
                    Name = name
                }, cancellationToken).ConfigureAwait(false);

                // Thrown inside the try but not caught, since the catch handles only
                // ObjectNotFoundException; the name is also stored in the exception data under
                // NameIsAlreadyInUse.
                throw new InvalidOperationException($"Name '{name}' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        /// <summary>
        /// Lets a null or empty list pass, rejects blank entries and duplicates, then requires
        /// every id to come back from one unpaged service query. Example: ["a","a"] has a count of
        /// 2 but a distinct count of 1 and throws; for ["a","b"] where only "a" is found, it throws
        /// for "b".
        /// </summary>
        private async Task ValidateServiceIdsAsync(IEnumerable<string> serviceIds, CancellationToken cancellationToken = default)
        {
            if (serviceIds == null || !serviceIds.Any())
                return;

            if (serviceIds.Any(c => string.IsNullOrEmpty(c)))
                throw new ArgumentException("serviceIds cannot contain null or empty entries");

            if (serviceIds.Count() != serviceIds.Distinct().Count())
                throw new ArgumentException("serviceIds must be unique");

            var services = await serviceQueryHandler.HandleAsync(new ServiceGetAllQuery
            {
                Paged = false,
                Ids = serviceIds
            }, cancellationToken).ConfigureAwait(false);

            // A null item list becomes an empty lookup, so every requested id then counts as
            // missing.
            var servicesLookup = services.Items?.ToDictionary(p => p.Id) ?? new Dictionary<string, Service.Models.ServiceModel>();
            
            foreach (var serviceId in serviceIds)
            {
                if (!servicesLookup.ContainsKey(serviceId))
                    throw new ObjectNotFoundException($"Service {serviceId} not found");
            }
        }
    }
}
