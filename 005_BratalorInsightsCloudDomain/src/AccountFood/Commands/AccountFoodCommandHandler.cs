/*
 * Applies write commands to an account's foods, the per-account list of virtual items taken from
 * the All Foods collection. Each overload checks that the request is present and that the
 * identifier strings it needs are set, then reads through the query handlers and writes through
 * the repository. Single create checks that the item belongs to All Foods before inserting it.
 * Bulk create runs a virtual item query unpaged and inserts only the items the account lacks.
 * Removal deletes one record by identifier or every record found for the account. An account
 * food's Id is the virtual item's Id throughout, and the query handler relies on this when it
 * looks up details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.AccountFood.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountFood.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using Bratalor.Insights.Cloud.Domain.AccountFood.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands
{
    public class AccountFoodCommandHandler : IAccountFoodCommandHandler
    {
        private readonly IAccountFoodRepository accountFoodRepository;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountFoodQueryHandler accountFoodQueryHandler;

        public AccountFoodCommandHandler(IAccountFoodRepository accountFoodRepository, IVirtualItemQueryHandler virtualItemQueryHandler, IAccountQueryHandler accountQueryHandler, IAccountFoodQueryHandler accountFoodQueryHandler)
        {
            this.accountFoodRepository = accountFoodRepository;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.accountFoodQueryHandler = accountFoodQueryHandler;
        }

        /// <summary>
        /// Creates one account food whose Id is the virtual item's Id and returns the model that
        /// the repository's insert produces.
        /// </summary>
        public async Task<AccountFoodModel> HandleAsync(AccountFoodCommand<AccountFoodCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Both identifier parts are required: AccountId scopes the record and Id names the
            // virtual item to look up.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // Check if account exist
            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);

            // Validates that the virtual item exists and it's not deleted
            var virtualItem = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
            // The item must be in All Foods before it is stored; if the check throws, nothing is
            // inserted.
            await ValidateVirtualItemInCollectionAsync(virtualItem).ConfigureAwait(false);

            AccountFoodAggregate accountFoodAggregate = new AccountFoodAggregate(command.Identifier, command.Request);

            return await accountFoodRepository.InsertAsync(accountFoodAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the All Foods collection's virtual item id and throws InvalidOperationException
        /// unless the given item lists that id in CollectionIds. No collection found, a null or
        /// empty CollectionIds, or no matching entry all lead to the same exception, and
        /// SingleOrDefault throws on its own if more than one collection is tagged AllFoods.
        /// </summary>
        private async Task ValidateVirtualItemInCollectionAsync(VirtualItemModel virtualItem)
        {
            var collections = await this.virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllSpecialCollectionsQuery()).ConfigureAwait(false);
            var collectionVirtualItemId = collections?.SingleOrDefault(c => c.SpecialCollection == VirtualItemSpecialCollectionEnum.AllFoods)?.VirtualItemId;

            if (string.IsNullOrEmpty(collectionVirtualItemId) || virtualItem.CollectionIds == null || !virtualItem.CollectionIds.Any() || virtualItem.CollectionIds.All(c => c != collectionVirtualItemId))
            {
                throw new InvalidOperationException($"Virtual Item {virtualItem.Id} must be a part of the All Foods Collection");
            }
        }

        /// <summary>
        /// Adds every virtual item matched by the request's query to the account, skipping items
        /// the account already has. It returns nothing, and it writes nothing when the query
        /// matches no items.
        /// </summary>
        public async Task HandleAsync(AccountFoodCommand<AccountFoodCreateWithQueryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // Check if account exists
            var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken).ConfigureAwait(false);

            // The query must exist and target All Foods, so bulk create can only pull items from
            // that collection.
            if (command.Request.Query == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Query));
            }

            if (command.Request.Query.SpecialCollection != VirtualItemSpecialCollectionEnum.AllFoods)
            {
                throw new ArgumentException($"{nameof(command.Request.Query)}.SpecialCollection must be set to {VirtualItemSpecialCollectionEnum.AllFoods}");
            }

            // Forces one unpaged read of all matches and clears Language and page settings; these
            // assignments change the caller's query object.
            command.Request.Query.Paged = false;
            command.Request.Query.Language = null;
            command.Request.Query.PageParameters = null;
            var result = await this.virtualItemQueryHandler.HandleAsync(command.Request.Query).ConfigureAwait(false);

            var virtualItems = result.Items;
            if (virtualItems == null || !virtualItems.Any())
            {
                return;
            }

            // Loads every existing account food of the account so that items already present are
            // not inserted again.
            var accountFoodsResult = await accountFoodQueryHandler.HandleAsync(new AccountFoodGetAllQuery
            {
                Paged = false,
                AccountId = command.Identifier.AccountId
            }).ConfigureAwait(false);

            var accountFoods = accountFoodsResult.Items;
            // Set of existing Ids; lookups by virtual item Id work because account food Ids equal
            // virtual item Ids.
            var existingAccountFoodIdHashSet = new HashSet<string>();

            if (accountFoods != null && accountFoods.Any())
            {
                existingAccountFoodIdHashSet.UnionWith(accountFoods.Select(i => i.Id).ToList());
            }

            foreach (var virtualItem in virtualItems)
            {
                if (!existingAccountFoodIdHashSet.Contains(virtualItem.Id))
                {
                    // Example: existing {A, B} and a query returning A and C means only C is
                    // inserted, with identifier (account, C) and FoodId C.
                    var accountFoodAggregate = new AccountFoodAggregate(new AccountFoodIdentifier(command.Identifier.AccountId, virtualItem.Id),
                    new AccountFoodCreateRequest
                    {
                        FoodId = virtualItem.Id
                    });

                    // Inserts run one at a time, so if one throws, earlier inserts stay in place
                    // and later items are not reached.
                    await accountFoodRepository.InsertAsync(accountFoodAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Deletes one account food by its full identifier; the request carries no data but must
        /// still be non-null.
        /// </summary>
        public async Task HandleAsync(AccountFoodCommand<AccountFoodRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await accountFoodRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes every account food of the account by reading them unpaged first and then issuing
        /// one delete per record in turn.
        /// </summary>
        public async Task HandleAsync(AccountFoodCommand<AccountFoodRemoveAllRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            var accountFoodsResult = await accountFoodQueryHandler.HandleAsync(new AccountFoodGetAllQuery
            {
                Paged = false,
                AccountId = command.Identifier.AccountId
            }).ConfigureAwait(false);

            foreach (var accountFood in accountFoodsResult.Items)
            {
                // Each delete rebuilds the identifier from the command's AccountId and the stored
                // Id, without an ETag.
                await accountFoodRepository.DeleteAsync(new AccountFoodIdentifier(command.Identifier.AccountId, accountFood.Id), cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
