/*
 * Handles the write commands for distributors. The handlers that change a distributor load its
 * aggregate from the repository with the command's identifier, which must carry an ETag. They
 * apply the request to the aggregate, save it through UpdateAsync and return the resulting model.
 * Creation first checks that the name and abbreviation are unused and that every referenced
 * description section option exists, and only then takes a new id from the generator. The two
 * product-membership commands leave the distributor aggregate alone: they compare the requested
 * product ids with the products currently in a region or category, then send a region-ids or
 * category-ids change command to each product that must gain or lose it.
 */
using Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;


namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands
{
    public class DistributorCommandHandler : IDistributorCommandHandler
    {
        private readonly IDistributorRepository distributorRepository;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IDistributorIdGenerator distributorIdGenerator;
        /// <summary>
        /// Used only by the two product-membership handlers, to rewrite each product's region or
        /// category id list; the product query handler below is likewise used only there.
        /// </summary>
        private readonly IDistributorProductCommandHandler distributorProductCommandHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        /// <summary>
        /// Used only by ValidateDescriptionSectionOptionIdsAsync, to look up the requested option
        /// ids in one query.
        /// </summary>
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler;

        public DistributorCommandHandler(IDistributorRepository distributorRepository
            , IDistributorQueryHandler distributorQueryHandler
            , IDistributorIdGenerator distributorIdGenerator
            , IDistributorProductCommandHandler distributorProductCommandHandler
            , IDistributorProductQueryHandler distributorProductQueryHandler
            , IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler)
        {
            this.distributorRepository = distributorRepository;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorIdGenerator = distributorIdGenerator;
            this.distributorProductCommandHandler = distributorProductCommandHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
        }

        /// <summary>
        /// All three validations run before the id generator is called, so a rejected request never
        /// reaches GetNextIdAsync. The generated id is written into command.Identifier, which
        /// changes the caller's command object, and the aggregate is then built from that
        /// identifier.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // A missing request is rejected before any query, generator or repository call is
            // made.
            if (command.Request == null) throw new ArgumentNullException("Request");

            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateAbbreviationIsNotInUseAsync(command.Request.Abbreviation, cancellationToken).ConfigureAwait(false);
            // Description section option ids may be null or empty; in that case the helper returns
            // without querying.
            await ValidateDescriptionSectionOptionIdsAsync(command.Request.DescriptionSectionOptionIds, cancellationToken).ConfigureAwait(false);

            command.Identifier.Id = await this.distributorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            var aggregate = new DistributorAggregate(command.Identifier, command.Request);

            // The repository receives the request and the creating user's id along with the new
            // aggregate, and its returned model is the result of this command.
            return await this.distributorRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uniqueness checks run only for values the request actually changes. Comparing against
        /// the loaded aggregate first stops the distributor's own current name or abbreviation from
        /// being reported as in use. Example: stored name "Alpha" and requested "ALPHA" compare
        /// equal ignoring case, so no lookup is made and the new casing is applied.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            // The ETag must be present on the identifier, which is passed to LoadAsync here.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var distributorAggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            if (!string.Equals(distributorAggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }
            if (!string.Equals(distributorAggregateWithMetadata.Aggregate.Abbreviation, command.Request.Abbreviation, StringComparison.InvariantCultureIgnoreCase))
            {
                await this.ValidateAbbreviationIsNotInUseAsync(command.Request.Abbreviation, cancellationToken).ConfigureAwait(false);
            }
            // ListMatcher.Equals decides whether the option id list differs from the stored one.
            // Only a differing list is checked again, so an unchanged request does not re-query
            // the options.
            if (!ListMatcher.Equals(distributorAggregateWithMetadata.Aggregate.DescriptionSectionOptionIds, command.Request.DescriptionSectionOptionIds))
            {
                await this.ValidateDescriptionSectionOptionIdsAsync(command.Request.DescriptionSectionOptionIds, cancellationToken).ConfigureAwait(false);
            }

            // Apply runs only after every check has passed, so a failed validation throws before
            // the aggregate is changed or UpdateAsync is called.
            distributorAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(distributorAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Apart from the request and ETag checks, nothing is validated here; the aggregate's Apply
        /// overload for this request decides what changes.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangePublishedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var distributorAggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            distributorAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(distributorAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the get-by-name query as an existence test. If the query returns, a distributor
        /// with that name exists and the throw inside the try runs. Only ObjectNotFoundException
        /// from the query counts as success. The InvalidOperationException is not caught here, so
        /// it reaches the caller tagged through AddToData with the key NameIsAlreadyInUse and the
        /// name.
        /// </summary>
        async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default)
        {
            // The validator runs before the query, so a name it rejects never reaches the lookup.
            RequiredStringValidator.Validate(name, "name");

            try
            {
                await this.distributorQueryHandler.HandleAsync(new DistributorGetByNameQuery()
                {
                    Name = name,
                }, cancellationToken).ConfigureAwait(false);

                throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
                //All good this is what we want, the name must not exist
            }
        }
            /// <summary>
            /// Works the same way as the name check, but uses the get-by-abbreviation query. The
            /// exception thrown on a match carries only its message, with no AddToData key.
            /// </summary>
            async Task ValidateAbbreviationIsNotInUseAsync(string abbreviation, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(abbreviation, "abbreviation");

            try
            {
                await this.distributorQueryHandler.HandleAsync(new DistributorGetByAbbreviationQuery()
                {
                    Abbreviation = abbreviation,
                }, cancellationToken).ConfigureAwait(false);
                    throw new InvalidOperationException("Abbreviation '" + abbreviation + "' is already in use");
            }
            catch (ObjectNotFoundException)
            {
                //All good this is what we want, the abbreviation must not exist
            }
        }

        /// <summary>
        /// Loads every requested option in one query and checks each requested id against the ids
        /// that come back. Example: for ids [a, b] where only a is returned, the set holds {a}; a
        /// passes, and b throws ObjectNotFoundException naming b.
        /// </summary>
        async Task ValidateDescriptionSectionOptionIdsAsync(IEnumerable<string>? descriptionSectionOptionIds, CancellationToken cancellationToken)
        {
            if (descriptionSectionOptionIds == null || !descriptionSectionOptionIds.Any()) return;

            var options = await this.distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(new DistributorProductDescriptionSectionOption.Queries.DistributorProductDescriptionSectionOptionGetAllQuery()
            {
                Ids = descriptionSectionOptionIds,
            }, cancellationToken).ConfigureAwait(false);

            // A null or empty result gives an empty set, so the first requested id then fails the
            // loop below.
            var existingIds = options != null && options.Any() ? new HashSet<string>(options.Select(o => o.Id).ToList()) : new HashSet<string>();

            foreach (var id in descriptionSectionOptionIds)
            {
                if (!existingIds.Contains(id))
                {
                    throw new ObjectNotFoundException("DistributorProductDescriptionSectionOption " + id + " not found");
                }
            }
        }

        /// <summary>
        /// Uses the same load, apply and update sequence as the other aggregate changes. How the
        /// region is found and altered is left to the aggregate's Apply overload for this request.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRegionRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same sequence as the region change; any category-level checks happen inside the
        /// aggregate's Apply.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateCategoryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeCategoryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same sequence again. Regions created here become the targets that the region-products
        /// handler below looks up.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRegionRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.distributorRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Brings a region's product membership in line with the requested list. It reads the
        /// distributor through the query handler, confirms the region exists, lists the products
        /// currently in that region, and takes two set differences. Products that appear only in
        /// the request get the region id added. Products that appear only in the current list get
        /// it removed. Products in both are left untouched. Each product is rewritten one after
        /// another through its own command.
        /// </summary>
        public async Task HandleAsync(DistributorCommand<DistributorChangeRegionProductsRequest> command, CancellationToken cancellationToken = default)
        {
            // command.Request.Request holds the product id list, so both levels must be present
            // before any query is made.
            if (command.Request?.Request == null) throw new NullReferenceException("Request");

            RequiredStringValidator.Validate(command.Request.RegionId, "RegionId");

            var distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery()
            {
                Id = command.Identifier.Id,
            }, cancellationToken).ConfigureAwait(false);

            // A null Regions list is treated as region not found. SingleOrDefault throws if two
            // regions share the id.
            var region = distributor.Regions?.SingleOrDefault(r => r.Id == command.Request.RegionId);

            if (region == null) throw new ObjectNotFoundException("Region " + command.Request.RegionId + " not found");

            // Paged = false requests every product currently assigned to this region; that list is
            // the starting point for the comparison.
            var distributorProductResult = await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
            {
                DistributorId = command.Identifier.Id,
                RegionId = command.Request.RegionId,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            var existingProductIds = (distributorProductResult.Items?.Select(p => p.Id)?.ToList()) ?? new List<string>();

            // Duplicate ids are rejected before any product changes. Example: [p1, p1] has 1
            // distinct id out of 2, so it throws.
            if (command.Request.Request.ProductIds != null && command.Request.Request.ProductIds.Any() && command.Request.Request.ProductIds.Distinct().Count() != command.Request.Request.ProductIds.Count())
                throw new InvalidOperationException("ProductIds must be unique");

            // Four sets are built because ExceptWith changes a set in place. newIds and removedIds
            // are reduced, while existingIds and updatedIds stay as copies to subtract. Example:
            // current {p1, p2} and requested {p2, p3} give newIds {p3} and removedIds {p1}, and p2
            // is skipped. A null ProductIds turns every current product into a removal.
            var newIds = command.Request.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.Request.ProductIds);
            var existingIds = existingProductIds == null ? new HashSet<string>() : new HashSet<string>(existingProductIds);
            var removedIds = existingProductIds == null ? new HashSet<string>() : new HashSet<string>(existingProductIds);
            var updatedIds = command.Request.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.Request.ProductIds);

            newIds.ExceptWith(existingIds);
            removedIds.ExceptWith(updatedIds);

            if (newIds.Any())
            {
                // Fetches the full records of the products being added, restricted to this
                // distributor, to get each one's current region list and ETag.
                var newProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = command.Identifier.Id,
                    Ids = newIds.ToList(),
                    Paged = false
                }, cancellationToken).ConfigureAwait(false)).Items!;

                foreach (var product in newProducts)
                {
                    // Edits a copy rather than the queried product's list; a null list starts
                    // empty.
                    var productRegionIds = product.RegionIds == null ? new List<string>() : new List<string>(product.RegionIds);

                    // Products already carrying the region are skipped, so no write is sent for
                    // them.
                    if (!productRegionIds.Contains(command.Request.RegionId))
                    {
                        productRegionIds.Add(command.Request.RegionId);

                        // Sends the whole region id list as a replacement, together with the ETag
                        // read in the query above.
                        await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductChangeRegionIdsRequest>(new DistributorProduct.Commands.DistributorProductIdentifier()
                        {
                            DistributorId = product.DistributorId,
                            Id = product.Id,
                            ETag = product.ETag
                        }, new DistributorProductChangeRegionIdsRequest()
                        {
                            RegionIds = productRegionIds
                        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            if (removedIds.Any())
            {
                // Removals mirror additions: only products that still list the region are
                // rewritten.
                var removedProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = command.Identifier.Id,
                    Ids = removedIds.ToList(),
                    Paged = false
                }, cancellationToken).ConfigureAwait(false)).Items!;

                foreach (var product in removedProducts)
                {
                    var productRegionIds = product.RegionIds == null ? new List<string>() : new List<string>(product.RegionIds);

                    if (productRegionIds.Contains(command.Request.RegionId))
                    {
                        // List.Remove takes out only the first occurrence of the region id.
                        productRegionIds.Remove(command.Request.RegionId);

                        await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductChangeRegionIdsRequest>(new DistributorProduct.Commands.DistributorProductIdentifier()
                        {
                            DistributorId = product.DistributorId,
                            Id = product.Id,
                            ETag = product.ETag
                        }, new DistributorProductChangeRegionIdsRequest()
                        {
                            RegionIds = productRegionIds
                        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as the region-products handler, but checks a category, uses each
        /// product's CategoryIds, and sends category-ids change requests.
        /// </summary>
        public async Task HandleAsync(DistributorCommand<DistributorChangeCategoryProductsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request?.Request == null) throw new NullReferenceException("Request");

            RequiredStringValidator.Validate(command.Request.CategoryId, "CategoryId");

            var distributor = await this.distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery()
            {
                Id = command.Identifier.Id,
            }, cancellationToken).ConfigureAwait(false);

            // A null Categories list is treated as category not found. SingleOrDefault throws if
            // two categories share the id.
            var category = distributor.Categories?.SingleOrDefault(r => r.Id == command.Request.CategoryId);

            if (category == null) throw new ObjectNotFoundException("Category " + command.Request.CategoryId + " not found");

            var distributorProductResult = await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
            {
                DistributorId = command.Identifier.Id,
                CategoryId = command.Request.CategoryId,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            var existingProductIds = (distributorProductResult.Items?.Select(p => p.Id)?.ToList()) ?? new List<string>();

            // Duplicate product ids are rejected before any product is changed.
            if (command.Request.Request.ProductIds != null && command.Request.Request.ProductIds.Any() && command.Request.Request.ProductIds.Distinct().Count() != command.Request.Request.ProductIds.Count())
                throw new InvalidOperationException("ProductIds must be unique");

            // Example: current {p1} and requested {p1, p2} give newIds {p2} and an empty
            // removedIds, so only p2 gets the category.
            var newIds = command.Request.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.Request.ProductIds);
            var existingIds = existingProductIds == null ? new HashSet<string>() : new HashSet<string>(existingProductIds);
            var removedIds = existingProductIds == null ? new HashSet<string>() : new HashSet<string>(existingProductIds);
            var updatedIds = command.Request.Request.ProductIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.Request.ProductIds);

            newIds.ExceptWith(existingIds);
            removedIds.ExceptWith(updatedIds);

            if (newIds.Any())
            {
                var newProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = command.Identifier.Id,
                    Ids = newIds.ToList(),
                    Paged = false
                }, cancellationToken).ConfigureAwait(false)).Items!;

                foreach (var product in newProducts)
                {
                    var productCategoryIds = product.CategoryIds == null ? new List<string>() : new List<string>(product.CategoryIds);

                    // Products that already have the category are skipped, so no write is sent for
                    // them.
                    if (!productCategoryIds.Contains(command.Request.CategoryId))
                    {
                        productCategoryIds.Add(command.Request.CategoryId);

                        await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductChangeCategoryIdsRequest>(new DistributorProduct.Commands.DistributorProductIdentifier()
                        {
                            DistributorId = product.DistributorId,
                            Id = product.Id,
                            ETag = product.ETag
                        }, new DistributorProductChangeCategoryIdsRequest()
                        {
                            CategoryIds = productCategoryIds
                        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            if (removedIds.Any())
            {
                var removedProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = command.Identifier.Id,
                    Ids = removedIds.ToList(),
                    Paged = false
                }, cancellationToken).ConfigureAwait(false)).Items!;

                foreach (var product in removedProducts)
                {
                    var productCategoryIds = product.CategoryIds == null ? new List<string>() : new List<string>(product.CategoryIds);

                    // Only products still listing the category are rewritten, with its first
                    // occurrence removed.
                    if (productCategoryIds.Contains(command.Request.CategoryId))
                    {
                        productCategoryIds.Remove(command.Request.CategoryId);

                        await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductChangeCategoryIdsRequest>(new DistributorProduct.Commands.DistributorProductIdentifier()
                        {
                            DistributorId = product.DistributorId,
                            Id = product.Id,
                            ETag = product.ETag
                        }, new DistributorProductChangeCategoryIdsRequest()
                        {
                            CategoryIds = productCategoryIds
                        }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
