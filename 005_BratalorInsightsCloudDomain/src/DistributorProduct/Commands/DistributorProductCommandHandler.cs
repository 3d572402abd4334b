/*
 * Handles every distributor product command: check-only generation, create, import, field changes,
 * image upload and removal, and links to vector items and articles. The generate, create and
 * import handlers check the name and the distributor first; create and import then draw a new id,
 * build the aggregate and insert it. Change handlers go through ApplyAsync, which loads the stored
 * aggregate, applies one change in place and updates it with the request. Every handler that
 * returns a model passes it through the property calculator, so description sections come back
 * named and ordered. Vector item and article changes only load the product and then hand off to
 * the vector and article product handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands
{
    public class DistributorProductCommandHandler : IDistributorProductCommandHandler
    {
        private readonly IDistributorProductRepository distributorProductRepository;
        private readonly IDistributorProductIdGenerator distributorProductIdGenerator;
        private readonly IDistributorProductImageRepository distributorProductImageRepository;
        private readonly IDistributorReader distributorReader;
        private readonly IVectorCommandHandler vectorCommandHandler;
        private readonly IArticleProductCommandHandler articleProductCommandHandler;
        private readonly DistributorProductPropertyCalculator distributorProductPropertyCalculator;

        /// <summary>
        /// Takes the description section option query handler only to build its own
        /// DistributorProductPropertyCalculator, which is then shared by every handler that returns
        /// a model.
        /// </summary>
        public DistributorProductCommandHandler(
            IDistributorProductRepository distributorProductRepository,
            IDistributorProductIdGenerator distributorProductIdGenerator,
            IDistributorProductImageRepository distributorProductImageRepository,
            IDistributorReader distributorReader,
            IVectorCommandHandler vectorCommandHandler,
            IArticleProductCommandHandler articleProductCommandHandler,
            IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler)
        {
            this.distributorProductRepository = distributorProductRepository;
            this.distributorProductIdGenerator = distributorProductIdGenerator;
            this.distributorProductImageRepository = distributorProductImageRepository;
            this.distributorReader = distributorReader;
            this.vectorCommandHandler = vectorCommandHandler;
            this.articleProductCommandHandler = articleProductCommandHandler;
            this.distributorProductPropertyCalculator = new DistributorProductPropertyCalculator(distributorProductDescriptionSectionOptionQueryHandler);
        }

        /// <summary>
        /// Checks the request against the aggregate's rules without storing it, and gives it back as a create request
        /// with a new signature.
        /// </summary>
        public async Task<DistributorProductCreateRequest> HandleAsync(DistributorProductCommand<DistributorProductGenerateZLUNRequest> command, CancellationToken cancellationToken = default)
        {
            // Only the request is null-checked; the command and its identifier are expected to be
            // set.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The name is checked before the distributor, so a request with no name fails without
            // a distributor lookup.
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            await ValidateDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
            // Signature is set here, so ForAggregate keeps it rather than generating a second one,
            // and the checked aggregate and the returned request carry the same value.
            var request = new DistributorProductCreateRequest
            {
                Name = command.Request.Name,
                LongDescription = command.Request.LongDescription,
                ShortDescription = command.Request.ShortDescription,
                Description = command.Request.Description,
                DescriptionSections = command.Request.DescriptionSections,
                RegionIds = command.Request.RegionIds,
                CategoryIds = command.Request.CategoryIds,
                Linked = command.Request.Linked,
                Signature = SignatureGenerator.Generate(),
                ClientRestrictions = command.Request.ClientRestrictions,
                DosageOptions = command.Request.DosageOptions,
                PurchaseOptions = command.Request.PurchaseOptions,
                Archived = command.Request.Archived,
            };
            // The aggregate is built only to run its rules; the id is never stored.
            new DistributorProductAggregate(new DistributorProductIdentifier(command.Identifier.DistributorId, "1"), ForAggregate(request));
            // Sending this request on as a create command keeps the generated signature, because
            // ForAggregate only generates one when Signature is null.
            return request;
        }

        public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            await ValidateDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
            // The id is drawn only after name and distributor have passed, so a rejected request
            // takes no id from the generator; it is written into the command's own identifier,
            // which the aggregate then holds.
            command.Identifier.Id = await distributorProductIdGenerator.GetNextIdAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
            // If the aggregate's constructor throws, InsertAsync is never reached and nothing is
            // stored, though the id generator has already been called.
            var aggregate = new DistributorProductAggregate(command.Identifier, ForAggregate(command.Request));
            // The repository gets the original create request, not the ForAggregate copy, along
            // with the user id.
            var model = await distributorProductRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            // With a null language the calculator queries the options for a null language, then
            // puts the description sections that match an option first in option order and names
            // the rest by their id; a model with no sections is returned as stored.
            await distributorProductPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);
            return model;
        }

        public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductImportRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            await ValidateDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
            // The id comes first: the image is stored under the product's identifier.
            command.Identifier.Id = await distributorProductIdGenerator.GetNextIdAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
            // An image is stored only when the import carries a LegacyImage with a FilePath; with
            // no image or no path the aggregate gets a null Image.
            var image = command.Request.LegacyImage?.FilePath == null
                ? null
                : await distributorProductImageRepository.InsertAsync(command.Identifier, command.Request.LegacyImage, cancellationToken).ConfigureAwait(false);
            // Only these seven values reach the aggregate, and the signature is taken as imported,
            // with none generated when it is missing; the whole import request is still what the
            // repository stores.
            var aggregate = new DistributorProductAggregate(command.Identifier, new DistributorProductImportForAggregateRequest
            {
                LegacyId = command.Request.LegacyId,
                Name = command.Request.Name,
                Description = command.Request.Description,
                ClientRestrictions = command.Request.ClientRestrictions,
                Signature = command.Request.Signature,
                Linked = command.Request.Linked,
                Image = image,
            });
            var model = await distributorProductRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            await distributorProductPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Change, category, region and purchase option requests all share ApplyAsync: the lambda
        /// runs the aggregate's Apply overload for the request's type against the freshly loaded
        /// aggregate.
        /// </summary>
        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public async Task HandleAsync(DistributorProductCommand<DistributorProductChangeVectorItemsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The loaded aggregate is not used; the load comes before the vector handler is
            // called, and the method returns no model.
            await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The vector command uses an empty VectorIdentifier and names the product by an item
            // id made from a new identifier holding only DistributorId and Id, so any ETag on the
            // command's identifier plays no part in it.
            await vectorCommandHandler.HandleAsync(new VectorCommand<VectorChangeVectorItemsRequest>(new VectorIdentifier(), new VectorChangeVectorItemsRequest
            {
                ItemId = VectorItemIdGenerator.Generate(new DistributorProductIdentifier(command.Identifier.DistributorId, command.Identifier.Id)),
                ItemIds = command.Request.VectorItemIds,
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductAddCategoryIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductAddRegionIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveCategoryIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveRegionIdRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            // A missing request, file or stream all raise the same ArgumentNullException naming
            // File.
            if (command.Request?.File?.Stream == null)
            {
                throw new ArgumentNullException(nameof(command.Request.File));
            }

            // Loaded first, so no image is stored for a product that does not exist.
            await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The image is stored under the product identifier before the aggregate changes;
            // ApplyAsync then loads the product a second time.
            var image = await distributorProductImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false);
            // The change is applied as a DistributorProductChangeImageRequest, but ApplyAsync
            // stores the upload request itself with the update.
            return await ApplyAsync(command, a => a.Apply(new DistributorProductChangeImageRequest { Image = image }), cancellationToken).ConfigureAwait(false);
        }

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveImageRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request ?? new DistributorProductRemoveImageRequest()), cancellationToken);

        public Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangePurchaseOptionsRequest> command, CancellationToken cancellationToken = default) =>
            ApplyAsync(command, a => a.Apply(command.Request), cancellationToken);

        public async Task HandleAsync(DistributorProductCommand<DistributorProductChangeArticleIdsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // As with vector items, the load's result is unused and no model is returned; the
            // article product handler finds the product by DistributorId and ProductId inside its
            // request, with an empty ArticleProductIdentifier.
            await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            await articleProductCommandHandler.HandleAsync(new ArticleProductCommand<ArticleProductChangeDistributorProductArticlesRequest>(new ArticleProductIdentifier(), new ArticleProductChangeDistributorProductArticlesRequest
            {
                DistributorId = command.Identifier.DistributorId,
                ProductId = command.Identifier.Id,
                ArticleIds = command.Request.ArticleIds,
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>Loads the product, applies the change and stores it with the request.</summary>
        private async Task<DistributorProductModel> ApplyAsync<T>(DistributorProductCommand<T> command, Action<DistributorProductAggregate> apply, CancellationToken cancellationToken)
            where T : IDistributorProductRequest
        {
            // Handlers that pass command.Request straight to Apply rely on this check for a null
            // request.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The loaded wrapper, not just its aggregate, is handed back to UpdateAsync after
            // apply changes the aggregate in place.
            var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Any exception from the aggregate's rules is thrown here, before UpdateAsync, so a
            // rejected change stores nothing.
            apply(aggregateWithMetadata.Aggregate);
            var model = await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
            await distributorProductPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Called by the generate, create and import handlers; the distributor id is checked for a
        /// value before it is looked up.
        /// </summary>
        private async Task ValidateDistributorAsync(string distributorId, CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(distributorId, nameof(distributorId));
            // Throws ObjectNotFoundException for an unknown distributor.
            await distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = distributorId }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies the create request field by field; a null Signature is replaced by
        /// SignatureGenerator.Generate(), while the request passed to the repository keeps its own
        /// value.
        /// </summary>
        private static DistributorProductCreateForAggregateRequest ForAggregate(DistributorProductCreateRequest request) => new DistributorProductCreateForAggregateRequest
        {
            Name = request.Name,
            LongDescription = request.LongDescription,
            ShortDescription = request.ShortDescription,
            Description = request.Description,
            DescriptionSections = request.DescriptionSections,
            RegionIds = request.RegionIds,
            CategoryIds = request.CategoryIds,
            Linked = request.Linked,
            Signature = request.Signature ?? SignatureGenerator.Generate(),
            ClientRestrictions = request.ClientRestrictions,
            DosageOptions = request.DosageOptions,
            PurchaseOptions = request.PurchaseOptions,
            Archived = request.Archived,
        };
    }
}
