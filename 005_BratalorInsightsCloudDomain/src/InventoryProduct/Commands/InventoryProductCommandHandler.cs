/*
 * Carries out inventory product commands for an account, reading through three query handlers and
 * writing through the inventory repository. Single create runs the account and distributor product
 * lookups, then inserts an item whose Id is the distributor id and distributor product id joined
 * by a dot. Bulk create runs a distributor product query and inserts each match whose dotted Id is
 * not already in the account's inventory for that distributor. Remove deletes one item, and
 * remove-all deletes each listed item in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands
{
    public class InventoryProductCommandHandler : IInventoryProductCommandHandler
    {
        private readonly IInventoryProductRepository inventoryProductRepository;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IInventoryProductQueryHandler inventoryProductQueryHandler;

        public InventoryProductCommandHandler(IInventoryProductRepository inventoryProductRepository, IDistributorProductQueryHandler distributorProductQueryHandler, IAccountQueryHandler accountQueryHandler, IInventoryProductQueryHandler inventoryProductQueryHandler)
        {
            this.inventoryProductRepository = inventoryProductRepository;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.inventoryProductQueryHandler = inventoryProductQueryHandler;
        }

        public async Task<Models.InventoryProductModel> HandleAsync(InventoryProductCommand<InventoryProductCreateRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The account id comes from the identifier and the distributor pair from the request;
            // all three are checked before any query runs.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Request.DistributorId, nameof(command.Request.DistributorId));
            RequiredStringValidator.Validate(command.Request.DistributorProductId, nameof(command.Request.DistributorProductId));

            // Both lookup results are discarded. Because they run before the insert, an exception
            // from either one stops the command before anything is stored.
            await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken)
                                          .ConfigureAwait(false);
            await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetByIdQuery { DistributorId = command.Request.DistributorId, Id = command.Request.DistributorProductId }, cancellationToken)
                                                     .ConfigureAwait(false);

            // Any Id the caller set on the identifier is replaced: distributor d1 and product p7
            // give d1.p7, the same form bulk create uses to spot existing items.
            command.Identifier.Id = command.Request.DistributorId + "." + command.Request.DistributorProductId;
            var inventoryProduct = new InventoryProductAggregate(command.Identifier, command.Request);
            return await this.inventoryProductRepository.InsertAsync(inventoryProduct, command.CreatedByUserId, cancellationToken: cancellationToken)
                                                        .ConfigureAwait(false);
        }

        public async Task HandleAsync(InventoryProductCommand<InventoryProductCreateWithQueryRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));

            await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = command.Identifier.AccountId }, cancellationToken)
                                          .ConfigureAwait(false);

            if (command.Request.Query == null)
            {
                throw new ArgumentNullException(nameof(command.Request.Query));
            }

            // DistributorId is required here because it also scopes the existing-inventory lookup
            // below.
            RequiredStringValidator.Validate(command.Request.Query.DistributorId, nameof(command.Request.Query.DistributorId));

            // These settings are reset on the caller's own query object, so afterwards the caller
            // sees Paged false and null SortBy, Language and PageParameters.
            command.Request.Query.Paged = false;
            command.Request.Query.SortBy = null;
            command.Request.Query.Language = null;
            command.Request.Query.PageParameters = null;

            var distributorProducts = (await this.distributorProductQueryHandler.HandleAsync(command.Request.Query, default)
                                                                                .ConfigureAwait(false)).Items;

            // With no matching products there is nothing to insert, so the existing inventory is
            // never read.
            if (distributorProducts == null || !distributorProducts.Any())
            {
                return;
            }

            var existingInventory = (await this.inventoryProductQueryHandler.HandleAsync(new InventoryProductGetAllQuery
            {
                Paged = false,
                DistributorId = command.Request.Query.DistributorId,
                AccountId = command.Identifier.AccountId
            }, default)
                .ConfigureAwait(false)).Items;

            // Keys are rebuilt from each item's DistributorId and DistributorProductId rather than
            // its Id, in the same dotted form as new Ids; an existing item for d1 and p7 adds
            // d1.p7.
            var existingInventoryProductIdHashSet = new HashSet<string>();

            if (existingInventory != null && existingInventory.Any())
            {
                existingInventoryProductIdHashSet.UnionWith(existingInventory.Select(i => i.DistributorId + "." + i.DistributorProductId)
                                                                             .ToList());
            }

            foreach (var distributorProduct in distributorProducts)
            {
                var existingInventoryProductId = distributorProduct.DistributorId + "." + distributorProduct.Id;

                // Existing keys {d1.p7} and query results p7 and p8 under d1 lead to a single
                // insert, d1.p8.
                if (existingInventoryProductIdHashSet.Contains(existingInventoryProductId))
                {
                    continue;
                }

                // The identifier carries no ETag. The request is built from the same product, so
                // the aggregate's distributor pair matches its Id.
                var inventoryProduct = new InventoryProductAggregate(new InventoryProductIdentifier(command.Identifier.AccountId, existingInventoryProductId),
                                                                     new InventoryProductCreateRequest
                                                                     {
                                                                         DistributorId = distributorProduct.DistributorId, DistributorProductId = distributorProduct.Id
                                                                     });
                // Inserts run one after another. If one throws, the loop stops and later products
                // are not inserted, and nothing here undoes earlier inserts.
                await this.inventoryProductRepository.InsertAsync(inventoryProduct, command.CreatedByUserId, cancellationToken: cancellationToken)
                          .ConfigureAwait(false);
            }
        }

        public async Task HandleAsync(InventoryProductCommand<InventoryProductRemoveRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await this.inventoryProductRepository.DeleteAsync(command.Identifier, cancellationToken)
                      .ConfigureAwait(false);
        }

        public async Task HandleAsync(InventoryProductCommand<InventoryProductRemoveAllRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Request.DistributorId, nameof(command.Request.DistributorId));

            // Lists the account's inventory for the distributor unpaged, then deletes each item
            // one after another.
            var inventoryProducts = (await this.inventoryProductQueryHandler.HandleAsync(new InventoryProductGetAllQuery
            {
                Paged = false,
                DistributorId = command.Request.DistributorId,
                AccountId = command.Identifier.AccountId
            }, default)
                .ConfigureAwait(false)).Items;

            foreach (var inventoryProduct in inventoryProducts)
            {
                // Each delete uses a new identifier built from the account id and the listed
                // item's Id, with no ETag.
                await this.inventoryProductRepository.DeleteAsync(new InventoryProductIdentifier(command.Identifier.AccountId, inventoryProduct.Id), cancellationToken)
                          .ConfigureAwait(false);
            }
        }
    }
}
