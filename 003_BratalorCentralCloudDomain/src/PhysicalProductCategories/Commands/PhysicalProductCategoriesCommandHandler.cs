/*
 * Handles create and change commands for the physical product category aggregate, which is always
 * stored under the fixed id "1". Create builds an empty aggregate and inserts it. Change requires
 * an ETag, loads the stored aggregate, and checks that every given id already exists. It then
 * refuses to drop any category still referenced by a physical product, reading all products page
 * by page. Only then does it apply the request and update the repository. Both checks must run
 * before Apply, which fills in null ids on the request items.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Central.Cloud.Domain.Common;
    using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
    using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate.Entities;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Infrastructure;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using ZettaVision.CloudCore.Domain.Models;

    public class PhysicalProductCategoriesCommandHandler : IPhysicalProductCategoriesCommandHandler
    {
        private readonly IPhysicalProductCategoriesRepository physicalProductCategoriesRepository;
        private readonly IPhysicalProductQueryHandler physicalProductQueryHandler;

        public PhysicalProductCategoriesCommandHandler(IPhysicalProductCategoriesRepository physicalProductCategoriesRepository, IPhysicalProductQueryHandler physicalProductQueryHandler)
        {
            this.physicalProductCategoriesRepository = physicalProductCategoriesRepository;
            this.physicalProductQueryHandler = physicalProductQueryHandler;
        }

        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Overwrites any caller-supplied id, so there is only ever one categories aggregate.
            command.Identifier.Id = "1";

            var category = new Aggregate.PhysicalProductCategoriesAggregate(command.Identifier, command.Request);

            return await this.physicalProductCategoriesRepository.InsertAsync(category, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads every physical product in pages of up to 1000, passing each page's continuation
        /// token to the next call, until the handler returns a null token.
        /// </summary>
        private async Task<IEnumerable<PhysicalProductModel>> GetAllPhysicalProductsAsync(CancellationToken cancellationToken = default)
        {
            List<PhysicalProductModel> physicalProducts = new List<PhysicalProductModel>();
            string continuationToken = null;

            while (true)
            {
                var physicalProductPageResult = await this.physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A page with no items still continues the loop when a continuation token comes
                // back.
                if (physicalProductPageResult.Items != null && physicalProductPageResult.Items.Any())
                {
                    physicalProducts.AddRange(physicalProductPageResult.Items);
                }

                if (physicalProductPageResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = physicalProductPageResult.ContinuationToken;
            }

            return physicalProducts;
        }

        public async Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // A missing ETag throws before anything is loaded; the ETag travels to LoadAsync
            // inside the identifier.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            command.Identifier.Id = "1";

            var physicalProductCategoriesAggregateWithMetadata = await this.physicalProductCategoriesRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Runs before Apply, since ids filled in by Apply would not be found among the stored
            // categories and would throw.
            this.ValidateCategoryIds(command.Request.Categories, physicalProductCategoriesAggregateWithMetadata.Aggregate.Categories);
            await this.ValidateDeletedCategoryIdsAsync(command.Request.Categories, physicalProductCategoriesAggregateWithMetadata.Aggregate.Categories, cancellationToken).ConfigureAwait(false);

            physicalProductCategoriesAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.physicalProductCategoriesRepository.UpdateAsync(physicalProductCategoriesAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A null Id marks a new category and passes; a non-null Id must match a stored category,
        /// or ObjectNotFoundException is thrown. A null or empty list skips the check, though Apply
        /// will then clear every category.
        /// </summary>
        private void ValidateCategoryIds(IEnumerable<PhysicalProductCategoryCreateRequest> newCategories, IEnumerable<PhysicalProductCategoryEntity> oldCategories)
        {
            if (newCategories == null || !newCategories.Any())
            {
                return;
            }

            var oldCategoryIds = new HashSet<string>();
            if (oldCategories != null)
            {
                oldCategoryIds.UnionWith(oldCategories.Select(c => c.Id));
            }

            foreach (var newCategory in newCategories)
            {
                if (newCategory.Id != null && !oldCategoryIds.Contains(newCategory.Id))
                {
                    throw new ObjectNotFoundException($"Category {newCategory.Id} does not exist");
                }
            }
        }

        private async Task ValidateDeletedCategoryIdsAsync(IEnumerable<PhysicalProductCategoryCreateRequest> newCategories, IEnumerable<PhysicalProductCategoryEntity> oldCategories, CancellationToken cancellationToken = default)
        {
            // Get ids of categories being deleted.
            var oldCategoryIds = new HashSet<string>();
            if (oldCategories != null)
            {
                oldCategoryIds.UnionWith(oldCategories.Select(c => c.Id));
            }

            var newCategoryIds = new HashSet<string>();
            if (newCategories != null)
            {
                newCategoryIds.UnionWith(newCategories.Select(c => c.Id));
            }

            // Every stored id not in the request counts as deleted, so dropping a category from
            // the list is how it is removed. Null ids of new items can sit in the request set
            // without matching any stored id.
            var deletedCategoryIds = oldCategoryIds.Where(id => !newCategoryIds.Contains(id));

            // Get ids of all categories that are being used.
            var physicalProducts = await this.GetAllPhysicalProductsAsync(cancellationToken).ConfigureAwait(false);
            var usedCategoryIds = new HashSet<string>();
            // Flattens the CategoryIds of every product that has them into one set of ids in use.
            usedCategoryIds.UnionWith(physicalProducts.Where(p => p.CategoryIds != null).SelectMany(p => p.CategoryIds));

            // Example: stored {1,2,3} and request {1,3,null} give deleted {2}; if any product
            // lists "2", the change is refused.
            var usedDeletedCategoryIds = deletedCategoryIds.Intersect(usedCategoryIds);

            // Throw InvalidOperationException if there are categories being deleted and currently in use.
            var usedDeletedCategoryNames = oldCategories?.Where(c => deletedCategoryIds.Contains(c.Id)).Select(c => c.Name) ?? new List<string>();

            if (usedDeletedCategoryIds.Any())
            {
                // The message lists the blocked ids. The Data entries give callers an error code,
                // the ids and names so they can report or handle the case.
                throw new InvalidOperationException($"Cannot delete categories: {ListToCommaSeperatedValueConverter.ConvertToCommaSeperatedValues(usedDeletedCategoryIds)}. Disassociate these categories from all Physical Products before deleting.")
                    .AddToData("Error", "CannotDeleteCategories")
                    .AddToData("CategoryIds", usedDeletedCategoryIds)
                    .AddToData("CategoryNames", usedDeletedCategoryNames);
            }
        }
    }
}
