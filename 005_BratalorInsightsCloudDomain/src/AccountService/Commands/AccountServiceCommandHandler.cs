/*
 * Creates and removes account-service records, each keyed by an account Id plus the Id of a
 * virtual item that is used as the service. A single create looks up the account and the virtual
 * item, checks that the item belongs to the Services special collection, and then inserts an
 * aggregate through the repository. A bulk create runs a caller-supplied virtual-item query that
 * must target the Services collection, forced to be unpaged, and inserts only items whose Ids are
 * not already among the account's records. Removal deletes either one record by identifier or
 * every record found by an unpaged lookup for the account.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountService.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountService.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountService.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;
using Bratalor.Insights.Cloud.Domain.AccountService.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Commands
{
    /// <summary>
    /// Handles <see cref="AccountServiceCommand{T}"/>.
    /// </summary>
    public class AccountServiceCommandHandler : IAccountServiceCommandHandler
    {
        /// <summary>
        /// The repository is used only for writes (insert and delete); the three query handlers are
        /// used only for the lookups that come before those writes.
        /// </summary>
        private readonly IAccountServiceRepository accountServiceRepository;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IAccountServiceQueryHandler accountServiceQueryHandler;
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountServiceCommandHandler"/> class.
        /// </summary>
        /// <param name="accountServiceRepository">A repository for <see cref="AccountServiceAggregate"/>.</param>
        /// <param name="virtualItemQueryHandler">A handler for queries for <see cref="VirtualItemModel"/>.</param>
        /// <param name="accountQueryHandler">A handler for queries for <see cref="AccountModel"/>.</param>
        /// <param name="accountServiceQueryHandler">A handler for queries for <see cref="AccountServiceModel"/>.</param>
        public AccountServiceCommandHandler(
            IAccountServiceRepository accountServiceRepository,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IAccountQueryHandler accountQueryHandler,
            IAccountServiceQueryHandler accountServiceQueryHandler) 
        {
            this.accountServiceRepository = accountServiceRepository;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.accountServiceQueryHandler = accountServiceQueryHandler;
        }

        #endregion

        #region IAccountServiceCommandHandler

        /// <inheritdoc />
        public async Task<AccountServiceModel> HandleAsync(AccountServiceCommand<AccountServiceCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // The returned account is discarded, so this lookup serves only as a step that runs
            // before any validation or write.
            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);

            // The virtual item is looked up by the aggregate Id, not by Request.ServiceId, so the
            // identifier's Id has to be the virtual item's Id.
            var virtualItem = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetByIdQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // This membership check must pass before the aggregate is built; if it throws, nothing
            // is inserted.
            await ValidateVirtualItemInServicesCollectionAsync(virtualItem).ConfigureAwait(false);

            var aggregate = new AccountServiceAggregate(command.Identifier, command.Request);
            // The inserted aggregate's model is what this overload returns; the other overloads
            // return nothing.
            return await accountServiceRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads all special-collection entries and takes the VirtualItemId of the one marked
        /// Services. SingleOrDefault throws if more than one entry is marked Services. Then it
        /// requires that Id to appear in the item's CollectionIds. For example, with CollectionIds
        /// ["a", "b"] and a Services Id of "b", the check passes; with ["a"] it throws.
        /// </summary>
        private async Task ValidateVirtualItemInServicesCollectionAsync(VirtualItemModel virtualItem)
        {
            var virtualItemSpecialCollections = await virtualItemQueryHandler
                .HandleAsync(new VirtualItemGetAllSpecialCollectionsQuery())
                .ConfigureAwait(false);

            var servicesVirtualItemId = virtualItemSpecialCollections
                                            ?.SingleOrDefault(c =>
                                                c.SpecialCollection == VirtualItemSpecialCollectionEnum.Services)
                                            ?.VirtualItemId ?? null;

            // Any one of these conditions rejects the item: no Services collection was found, the
            // item has no collection Ids, or none of its collection Ids match.
            if (string.IsNullOrEmpty(servicesVirtualItemId) ||
                virtualItem.CollectionIds == null ||
                !virtualItem.CollectionIds.Any() ||
                virtualItem.CollectionIds.All(c => c != servicesVirtualItemId))
            {
                throw new InvalidOperationException(
                    $"Virtual Item {virtualItem.Id} must be a part of the Services Collection");
            }
        }

        /// <inheritdoc />
        public async Task HandleAsync(AccountServiceCommand<AccountServiceCreateWithQueryRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            await accountQueryHandler.HandleAsync(new AccountGetByIdQuery
            {
                Id = command.Identifier.AccountId
            }, cancellationToken).ConfigureAwait(false);

            // The Query null check runs only after the account lookup, so the account lookup
            // happens even when Query is missing.
            if (command.Request.Query == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Query));
            }

            // Only queries that target the Services special collection are accepted, which keeps
            // bulk-created records limited to service items.
            if (command.Request.Query.SpecialCollection != VirtualItemSpecialCollectionEnum.Services)
            {
                throw new ArgumentException($"{nameof(command.Request.Query)}.{nameof(command.Request.Query.SpecialCollection)} must be set to {VirtualItemSpecialCollectionEnum.Services}");
            }

            // These assignments change the caller's request object in place. Because the query is
            // unpaged and has no page parameters, the handler is asked for every matching item in
            // one result.
            command.Request.Query.Paged = false;
            command.Request.Query.Language = null;
            command.Request.Query.PageParameters = null;

            var virtualItemResult = await virtualItemQueryHandler.HandleAsync(command.Request.Query).ConfigureAwait(false);
            var virtualItems = virtualItemResult.Items;
            // An empty match is a silent no-op; no records are inserted and no error is raised.
            if (virtualItems == null || !virtualItems.Any())
            {
                return;
            }

            // Existing records are loaded unpaged so that the skip check below sees every record
            // for the account, not just one page.
            var accountServices = await accountServiceQueryHandler.HandleAsync(new AccountServiceGetAllQuery
            {
                Paged = false,
                AccountId = command.Identifier.AccountId,
            }).ConfigureAwait(false);
            var existingItems = accountServices.Items;

            // Keeping the existing Ids in a set makes the per-item skip check a constant-time
            // lookup instead of a scan of the list.
            var existingAccountServiceIdHashSet = new System.Collections.Generic.HashSet<string>();

            if (existingItems != null && existingItems.Any())
            {
                existingAccountServiceIdHashSet.UnionWith(existingItems.Select(i => i.Id).ToList());
            }

            // Each new virtual item is inserted one at a time, with its Id used as both the
            // aggregate Id and ServiceId. If an insert fails partway through, the records inserted
            // earlier stay in place.
            foreach (var virtualItem in virtualItems)
            {
                if (existingAccountServiceIdHashSet.Contains(virtualItem.Id))
                {
                    continue;
                }

                var identifier = new AccountServiceIdentifier(command.Identifier.AccountId, virtualItem.Id);
                var aggregate = new AccountServiceAggregate(identifier, new AccountServiceCreateRequest
                {
                    ServiceId = virtualItem.Id
                });

                await accountServiceRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            }
        }
        
        /// <inheritdoc />
        public async Task HandleAsync(AccountServiceCommand<AccountServiceRemoveRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            // Both parts of the key are required; the record is deleted directly, with no lookup
            // beforehand.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await accountServiceRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task HandleAsync(AccountServiceCommand<AccountServiceRemoveAllRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            // Every record for the account is gathered without paging before any deletion starts,
            // so deleting does not disturb the paging.
            var queryResult = await accountServiceQueryHandler.HandleAsync(new AccountServiceGetAllQuery
            {
                Paged = false,
                AccountId = command.Identifier.AccountId
            }).ConfigureAwait(false);

            var items = queryResult.Items;
            foreach (var item in items)
            {
                // Each record is deleted separately, reusing the command's account Id with the
                // record's Id; a failure stops the loop and leaves the remaining records in place.
                await accountServiceRepository.DeleteAsync(new AccountServiceIdentifier(command.Identifier.AccountId, item.Id), cancellationToken).ConfigureAwait(false);
            }
        }
        
        #endregion
    }
}
