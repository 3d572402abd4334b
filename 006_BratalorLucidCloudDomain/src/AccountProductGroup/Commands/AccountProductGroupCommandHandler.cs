/*
 * Handles the create, change and remove commands for account product groups, checking each request
 * against other data before anything is stored. Create confirms the account by looking it up,
 * checks that the name is free in that account and that each listed product exists at its
 * distributor, then takes a new id and inserts the aggregate. Change loads the stored group and
 * repeats the name and product checks only for the parts that differ from what is stored, then
 * applies the request and saves the same loaded object. Remove deletes by identifier with no
 * further checks.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands
{
    /// <summary>
    /// Creates, changes and removes product groups. Names must be unused within the account, and
    /// every listed product must exist at its distributor.
    /// </summary>
    public class AccountProductGroupCommandHandler : IAccountProductGroupCommandHandler
    {
        /// <summary>
        /// Fields are set once in the constructor and never reassigned, so one handler can serve
        /// many commands.
        /// </summary>
        private readonly IAccountProductGroupRepository accountProductGroupRepository;
        private readonly IAccountProductGroupQueryHandler accountProductGroupQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountProductGroupIdGenerator accountProductGroupIdGenerator;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;

        public AccountProductGroupCommandHandler(
            IAccountProductGroupRepository accountProductGroupRepository,
            IAccountProductGroupQueryHandler accountProductGroupQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            IAccountProductGroupIdGenerator accountProductGroupIdGenerator,
            IDistributorProductQueryHandler distributorProductQueryHandler)
        {
            this.accountProductGroupRepository = accountProductGroupRepository;
            this.accountProductGroupQueryHandler = accountProductGroupQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.accountProductGroupIdGenerator = accountProductGroupIdGenerator;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
        }

        /// <summary>
        /// The order matters: request and account id first, then the lookups, then the id, then the
        /// aggregate and the insert.
        /// </summary>
        public async Task<AccountProductGroupModel> HandleAsync(AccountProductGroupCommand<AccountProductGroupCreateRequest> command, 
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Checked before any lookup, so a missing account id fails without a query.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // The result is discarded; the call matters only for any exception it throws, which
            // ends the create before the name check.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery{ Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);
            // Name and product checks run before an id is generated, so a rejected request
            // consumes no id.
            await ValidateNameIsNotInUseAsync(command.Identifier.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateProductIdsAsync(command.Request.ProductIds, cancellationToken).ConfigureAwait(false);

            // The id is written into the command's own identifier, so the aggregate built next and
            // the caller's command both carry it.
            command.Identifier.Id = await accountProductGroupIdGenerator.GetNextIdAsync(command.Identifier.AccountId, cancellationToken).ConfigureAwait(false);

            var entity = new AccountProductGroupAggregate(command.Identifier, command.Request);

            // The insert is attributed to the command's user id.
            return await accountProductGroupRepository.InsertAsync(entity, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountProductGroupModel> HandleAsync(AccountProductGroupCommand<AccountProductGroupChangeRequest> command, 
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            // Change requires an ETag on the identifier; remove does not.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var loaded = await accountProductGroupRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Names equal ignoring case skip the check, so "Snacks" renamed to "SNACKS" is not
            // rejected for finding the group itself under its old name.
            if (!string.Equals(loaded.Aggregate.Name, command.Request.Name, global::System.StringComparison.InvariantCultureIgnoreCase))
                await ValidateNameIsNotInUseAsync(loaded.Aggregate.AccountId, command.Request.Name, cancellationToken).ConfigureAwait(false);

            // Product ids are checked again only when the list differs from the stored one.
            if (!ListMatcher.Equals(loaded.Aggregate.ProductIds?.Select(p => p.DistributorId + "/" + p.Id).ToList(), command.Request.ProductIds?.Select(p => p?.DistributorId + "/" + p?.Id).ToList()))
                await ValidateProductIdsAsync(command.Request.ProductIds, cancellationToken).ConfigureAwait(false);
            
            // Apply runs only after both checks pass, so a rejected change leaves the loaded
            // aggregate untouched.
            loaded.Aggregate.Apply(command.Request);

            // The loaded object is passed back whole, so the update goes out with what LoadAsync
            // returned alongside the changed aggregate.
            return await accountProductGroupRepository.UpdateAsync(loaded, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task HandleAsync(AccountProductGroupCommand<AccountProductGroupRemoveRequest> command,
            CancellationToken cancellationToken = default)
        {
            // The remove request has no fields, but a null one is still refused before the delete.
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            await accountProductGroupRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        private async Task ValidateNameIsNotInUseAsync(string accountId, string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(name, nameof(name));

            try
            {
                // A name counts as free only when this lookup throws ObjectNotFoundException; any
                // other exception passes up to the caller.
                await accountProductGroupQueryHandler.HandleAsync(new AccountProductGroupGetByNameQuery
                {
                    AccountId = accountId,
                    Name = name
                }, cancellationToken).ConfigureAwait(false);

                // This throw is inside the try, but it is not an ObjectNotFoundException, so the
                // catch below lets it through; the name is attached under "NameIsAlreadyInUse" in
                // the exception data.
                throw new InvalidOperationException($"Name '{name}' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        private async Task ValidateProductIdsAsync(IEnumerable<AccountProductGroupProductIdModel> productIds, CancellationToken cancellationToken = default)
        {
            // An empty list is left to the aggregate, which refuses it.
            if (productIds == null || !productIds.Any())
                return;
            // An entry that is null or lacks either part fails here, before any query; a null
            // entry is caught by the first IsNullOrEmpty, so p.Id is never read on null.
            if (productIds.Any(p => string.IsNullOrEmpty(p?.DistributorId) || string.IsNullOrEmpty(p.Id)))
                throw new ArgumentException("productIds cannot contain null or empty entries");
            // One unpaged query per distributor, asking for that distributor's listed products.
            foreach (var distributorProductIds in productIds.GroupBy(p => p.DistributorId))
            {
                // Ids keep their request order and any duplicates.
                var ids = distributorProductIds.Select(p => p.Id).ToList();
                var products = await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                {
                    DistributorId = distributorProductIds.Key,
                    Ids = ids,
                    Paged = false
                }, cancellationToken).ConfigureAwait(false);
                // For example, ids a and b requested for one distributor where only a comes back:
                // MissingIdsValidator gets [a, b] and [a] under the name "DistributorProduct", and
                // b is the id with no match. A null Items is passed on as null.
                MissingIdsValidator.Validate("DistributorProduct", ids, products.Items?.Select(p => p.Id));
            }
        }
    }
}
