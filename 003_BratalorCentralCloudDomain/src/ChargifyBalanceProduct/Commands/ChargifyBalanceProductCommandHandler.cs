/*
 * Handles writes for balance products: adding one, changing one, and sending the list of product
 * names to a Chargify metafield. Add and change first validate their input. They then use the
 * query handler to check that no other stored product already uses the requested name or any alias
 * after normalization. Add also requires the identifier's id to be the id of an existing Pro
 * product. A request that passes becomes an aggregate, which the repository inserts or updates.
 * The metafield path reads all non-archived products and sends their sorted names as dropdown
 * options through the metafield web client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

using Bratalor.Pro.WebClient.Domain.Product.Queries;
using Bratalor.Chargify.Domain.Metafield.Commands;
using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Chargify.Domain.Metafield;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands
{
    public class ChargifyBalanceProductCommandHandler : IChargifyBalanceProductCommandHandler
    {
        private readonly IChargifyBalanceProductRepository chargifyBalanceProductRepository;
        /// <summary>
        /// Used for the Pro product lookup, for the full product listing in the name check, and for
        /// the metafield update.
        /// </summary>
        private readonly IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler;
        private readonly IMetafieldWebClient metafieldWebClient;

        public ChargifyBalanceProductCommandHandler(IChargifyBalanceProductRepository chargifyBalanceProductRepository, IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler, IMetafieldWebClient metafieldWebClient)
        {
            this.chargifyBalanceProductRepository = chargifyBalanceProductRepository;
            this.chargifyBalanceProductQueryHandler = chargifyBalanceProductQueryHandler;
            this.metafieldWebClient = metafieldWebClient;
        }

        /// <summary>
        /// The checks run in this order: request present, name non-empty, id is a Pro product id,
        /// name unused. The aggregate is built and inserted only after all of them pass, so a
        /// failed check stores nothing. Passing null as the excluded id means every existing
        /// product counts in the name check.
        /// </summary>
        public async Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            await ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);
            await ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);

            var aggregate = new ChargifyBalanceProductAggregate(command.Identifier, command.Request);
            return await chargifyBalanceProductRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads every Pro product through the query handler and throws ObjectNotFoundException
        /// unless id is one of their ids. OnlyUnmapped stays false, so ids already used by balance
        /// products still count. A null or empty result leaves the set empty, so every id is
        /// rejected.
        /// </summary>
        private async Task ValidateProductIdAsync(string id)
        {
            RequiredStringValidator.Validate(id, nameof(id));

            var query = new ChargifyBalanceProductGetAllProProducts();
            var proProducts = await chargifyBalanceProductQueryHandler.HandleAsync(query).ConfigureAwait(false);
            var proProductIds = new HashSet<string>();
            if (proProducts != null && proProducts.Any())
            {
                proProductIds.UnionWith(proProducts.Select(p => p.Id));
            }
            if (!proProductIds.Contains(id))
            {
                throw new ObjectNotFoundException($"Pro product {id} does not exist.");
            }
        }

        /// <summary>
        /// Builds a set of the normalized names and aliases of all stored balance products, unpaged
        /// and with no Archived filter set. It throws ObjectAlreadyExistsException if the
        /// normalized name is in that set. A given id removes that product first, so a product may
        /// keep its own name or take one of its own aliases. Example: if product A has alias 'X',
        /// renaming A to 'X' passes, but adding a new product named 'X' fails. An empty name
        /// returns without checking.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            var query = new ChargifyBalanceProductGetAllQuery { Paged = false };
            var result = await chargifyBalanceProductQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            var items = result.Items;
            if (items == null || !items.Any())
            {
                return;
            }
            if (!string.IsNullOrEmpty(id))
            {
                items = items.Where(p => p.Id != id);
                if (!items.Any())
                {
                    return;
                }
            }
            var existingStringNames = new HashSet<string>();
            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    existingStringNames.Add(StringNormalizer.Normalize(item.Name, StringNormalizerLevelEnum.Full));
                }
                if (item.Aliases != null)
                {
                    existingStringNames.UnionWith(item.Aliases.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)));
                }
            }
            if (!existingStringNames.Any())
            {
                return;
            }

            var normalizedName = StringNormalizer.Normalize(name, StringNormalizerLevelEnum.Full);
            if (existingStringNames.Contains(normalizedName))
            {
                // The Data entries give callers a machine-readable error code and the name that
                // clashed.
                throw new ObjectAlreadyExistsException($"Name '{name}' already exist").AddToData("Error", "NameAlreadyExists").AddToData("NameAlreadyInUse", name);
            }
        }

        /// <summary>
        /// Requires an ETag on the identifier and a non-empty name. The aggregate is loaded first,
        /// then the name check runs with this product's own id excluded. The request is then
        /// applied to the loaded aggregate, and the same wrapper, with its metadata, goes to
        /// UpdateAsync.
        /// </summary>
        public async Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // Load
            var chargifyBalanceProductAggregateWithMetadata = await chargifyBalanceProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Business logic
            await ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            chargifyBalanceProductAggregateWithMetadata.Aggregate.Apply(command.Request);           
            return await chargifyBalanceProductRepository.UpdateAsync(chargifyBalanceProductAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rewrites the 'Balance Library' metafield on Chargify subscriptions as a dropdown whose
        /// options are the names of every non-archived balance product, sorted with the default
        /// string comparer. Archived products therefore drop out of the options. If the handler
        /// returns null Items, Enum is sent as null.
        /// </summary>
        public async Task<MetafieldModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default)
        {
            var query = new ChargifyBalanceProductGetAllQuery { Paged = false, Archived = false };
            var response = await chargifyBalanceProductQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            var items = response.Items;
            var sortedNames = items?.Select(p => p.Name).OrderBy(n => n).ToList();

            // CurrentName and Name are equal, so the request targets a metafield under that name
            // and keeps the name unchanged.
            var metafieldCommandRequest = new MetafieldChangeRequest
            {
                CurrentName = "Balance Library",
                Name = "Balance Library",
                Scope = new MetafieldScopeModel { Csv = true, Invoices = true, Statements = true, Portal = true },
                InputType = "dropdown",
                Enum = sortedNames
            };
            var metafieldCommand = new MetafieldCommand<MetafieldChangeRequest>(new MetafieldIdentifier { ResourceType = "subscriptions" }, metafieldCommandRequest);
            return await metafieldWebClient.HandleAsync(metafieldCommand, cancellationToken).ConfigureAwait(false);
        }
    }
}
