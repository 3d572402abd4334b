/*
 * Handles add and change commands for Chargify Pro products, checking them against existing data
 * before the repository writes. Adding requires a handle, an id found among the Pro products
 * returned by the query handler, and a handle that no stored product uses as its handle or as an
 * alias. The aggregate constructor then validates, and the repository inserts. Changing requires
 * an ETag and a handle; it loads the stored aggregate, checks the handle against the other
 * products, applies the request and updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Chargify.Domain.Metafield;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands
{
    public class ChargifyProProductCommandHandler : IChargifyProProductCommandHandler
    {
        private readonly IChargifyProProductRepository chargifyProProductRepository;
        private readonly IChargifyProProductQueryHandler chargifyProProductQueryHandler;
        private readonly IMetafieldWebClient metafieldWebClient;

        public ChargifyProProductCommandHandler(
            IChargifyProProductRepository chargifyProProductRepository,
            IChargifyProProductQueryHandler chargifyProProductQueryHandler,
            IMetafieldWebClient metafieldWebClient)
        {
            this.chargifyProProductRepository = chargifyProProductRepository;
            this.chargifyProProductQueryHandler = chargifyProProductQueryHandler;
            this.metafieldWebClient = metafieldWebClient;
        }

        public async Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Handle, nameof(command.Request.Handle));

            // The new record's id must be one of the Pro product ids, so a product can only be
            // added for an id the Pro product query returns.
            await ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);
            // A null id excludes no product, so the handle must be free across every stored
            // product.
            await ValidateHandleIsNotInUseAsync(command.Request.Handle, null, cancellationToken).ConfigureAwait(false);

            var aggregate = new ChargifyProProductAggregate(command.Identifier, command.Request);

            return await this.chargifyProProductRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }


        private async Task ValidateProductIdAsync(string id)
        {
            RequiredStringValidator.Validate(id, nameof(id));

            // A null or empty product list yields an empty id set, so any id then fails with
            // ObjectNotFoundException.
            var products = await this.chargifyProProductQueryHandler.HandleAsync(new ChargifyProProductGetAllProProducts()).ConfigureAwait(false);

            var productIds = new HashSet<string>();
            if (products != null && products.Any())
            {
                productIds.UnionWith(products.Select(p => p.Id));
            }

            if (!productIds.Contains(id))
            {
                throw new ObjectNotFoundException($"Pro product {id} does not exist.");
            }
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when the normalized handle equals the normalized
        /// handle or alias of any stored product other than the one with the given id.
        /// </summary>
        private async Task ValidateHandleIsNotInUseAsync(
            string handle,
            string id,
            CancellationToken cancellationToken)
        {
            // An empty handle returns without checking; both callers have already validated the
            // handle as required.
            if (string.IsNullOrEmpty(handle)) return;

            // Paged is false to ask for the whole product list rather than a single page.
            var proProducts = await this.chargifyProProductQueryHandler.HandleAsync(new ChargifyProProductGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false);

            var products = proProducts.Items;
            if (products == null || !products.Any())
            {
                return;
            }

            // On change, the product's own record is left out, so keeping its current handle does
            // not count as a conflict.
            if (!string.IsNullOrEmpty(id))
            {
                products = products.Where(p => p.Id != id);
                if (!products.Any())
                {
                    return;
                }
            }

            // Handles and aliases of all remaining products go into one set of normalized values;
            // empty handles are skipped.
            var handles = new HashSet<string>();
            foreach (ChargifyProProductModel product in products)
            {
                if (!string.IsNullOrEmpty(product.Handle))
                {
                    handles.Add(product.Handle.Normalize(StringNormalizerLevelEnum.Full));
                }

                if (product.HandleAliases != null)
                {
                    handles.UnionWith(product.HandleAliases.Select(a => a.Normalize(StringNormalizerLevelEnum.Full)));
                }
            }

            if (!handles.Any())
            {
                return;
            }

            // Example: a stored product with handle 'pro' and alias 'pro-old' blocks both names
            // for every other product, compared on Full-normalized forms.
            if (handles.Contains(handle.Normalize(StringNormalizerLevelEnum.Full)))
            {
                // The exception data carries an error code and the requested handle for callers to
                // read.
                throw new ObjectAlreadyExistsException($"Handle '{handle}' already exist")
                    .AddToData("Error", "HandleAlreadyExists")
                    .AddToData("HandleAlreadyInUse", handle);
            }
        }


        public async Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag must be present in the identifier that is passed to LoadAsync.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Handle, nameof(command.Request.Handle));

            // Loading comes before the uniqueness check, so a failure to load stops the command
            // before the full product list is read.
            AggregateWithMetadata<ChargifyProProductAggregate> chargifyProProductAggregateWithMetadata = await this.chargifyProProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            await ValidateHandleIsNotInUseAsync(command.Request.Handle, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            // Apply enforces the aggregate's own handle and alias rules and can throw before any
            // update is attempted.
            chargifyProProductAggregateWithMetadata.Aggregate.Apply(command.Request);

            // UpdateAsync receives the loaded metadata together with the changed aggregate.
            return await this.chargifyProProductRepository.UpdateAsync(chargifyProProductAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }
}
