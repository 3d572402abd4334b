/*
 * Handles write commands for distributors and builds shopping carts for one configured
 * distributor. Most handlers follow one path: reject a null request, require an ETag, load the
 * aggregate, apply the request to it, save it with UpdateAsync, and fill calculated properties on
 * the returned model. The create and import handlers instead take a new id from the generator and
 * check that name, abbreviation and legacy id are unused before InsertAsync. The region and
 * category product handlers sync membership by sending one add or remove command per product. The
 * last two public handlers use the injected config: one works out which requested products can
 * share a pak and with what quantity, and the other turns chosen products into plain or pak
 * purchase options and builds a store cart URL with personalization and a referral code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.DistributorProduct;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Client.Queries;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands
{
    /// <summary>
    /// Overloads of HandleAsync are picked at compile time by the request type wrapped in
    /// DistributorCommand, so each request type has its own flow below.
    /// </summary>
    public class DistributorCommandHandler : IDistributorCommandHandler
    {
        /// <summary>
        /// Source of distributor aggregates: LoadAsync for every change handler, InsertAsync for
        /// create and import, and UpdateAsync to persist applied changes and return the model.
        /// </summary>
        private readonly IDistributorRepository                                     distributorRepository;
        /// <summary>
        /// Normalizes and validates region locations before any load, so a bad address fails before
        /// the repository is touched.
        /// </summary>
        private readonly StreetAddressValidator                                     streetAddressValidator;
        /// <summary>
        /// Used only by the uniqueness checks for name, abbreviation and legacy id.
        /// </summary>
        private readonly IDistributorQueryHandler                                   distributorQueryHandler;
        /// <summary>
        /// Receives the per-product add and remove commands for regions and categories that the
        /// membership sync handlers send.
        /// </summary>
        private readonly IDistributorProductCommandHandler                          distributorProductCommandHandler;
        /// <summary>
        /// Lists a distributor's products, both for the region and category sync and for the pak
        /// and cart handlers.
        /// </summary>
        private readonly IDistributorProductQueryHandler                            distributorProductQueryHandler;
        /// <summary>
        /// Supplies the id for new distributors; create and import call it before their validation
        /// runs.
        /// </summary>
        private readonly IDistributorIdGenerator                                    distributorIdGenerator;
        /// <summary>
        /// Stores uploaded rank images; the returned image is put on the rank through a
        /// change-image request.
        /// </summary>
        private readonly IDistributorImageRepository                                distributorImageRepository;
        /// <summary>
        /// Gives the full list of description section options that requested section ids are
        /// checked against; the property calculator is built from it as well.
        /// </summary>
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler    distributorProductDescriptionSectionOptionQueryHandler;
        private readonly IDosageIntervalQueryHandler                                dosageIntervalQueryHandler;
        private readonly IDosageTypeQueryHandler                                    dosageTypeQueryHandler;
        /// <summary>
        /// Resolves the account whose distributor settings hold the referral code placed on the
        /// cart URL.
        /// </summary>
        private readonly IAccountQueryHandler                                       accountQueryHandler;
        /// <summary>
        /// Resolves the client whose short name goes into pak id requests and pak personalization
        /// values.
        /// </summary>
        private readonly IClientQueryHandler                                        clientQueryHandler;
        /// <summary>
        /// Created in the constructor rather than injected; every handler that returns a
        /// DistributorModel runs it on the saved model before returning.
        /// </summary>
        private readonly DistributorPropertyCalculator                              distributorPropertyCalculator;
        /// <summary>
        /// Provides the dosage interval dictionary and turns stored products into display summaries
        /// for pak options.
        /// </summary>
        private readonly DistributorProductToDisplaySummaryConverter                distributorProductToDisplaySummaryConverter;
        /// <summary>
        /// Holds the configured distributor id, the pak-compatible category id, the lowest pak
        /// quantity, the list of pak purchase option ids indexed by quantity minus that lowest
        /// quantity, and the store base address.
        /// </summary>
        private readonly IDistributorJalrezaConfig                                      distributorJalrezaConfig;
        /// <summary>
        /// Creates the pak id that is embedded in each pak item's personalization parameter.
        /// </summary>
        private readonly IJalrezaPakCidRepository                                       jalrezaPakCidRepository;
        
        /// <summary>
        /// Collaborators are stored as given; the property calculator is the only dependency
        /// created here.
        /// </summary>
        public DistributorCommandHandler(IDistributorRepository distributorRepository, StreetAddressValidator streetAddressValidator, IDistributorQueryHandler distributorQueryHandler, IDistributorProductCommandHandler distributorProductCommandHandler, IDistributorProductQueryHandler distributorProductQueryHandler, IDistributorIdGenerator distributorIdGenerator, IDistributorImageRepository distributorImageRepository, IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler, IDosageIntervalQueryHandler dosageIntervalQueryHandler, IDosageTypeQueryHandler dosageTypeQueryHandler, IAccountQueryHandler accountQueryHandler, IClientQueryHandler clientQueryHandler, DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter, IDistributorJalrezaConfig distributorJalrezaConfig, IJalrezaPakCidRepository jalrezaPakCidRepository)
        {
            this.distributorRepository = distributorRepository;
            this.streetAddressValidator = streetAddressValidator;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorProductCommandHandler = distributorProductCommandHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorIdGenerator = distributorIdGenerator;
            this.distributorImageRepository = distributorImageRepository;
            this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.distributorProductToDisplaySummaryConverter = distributorProductToDisplaySummaryConverter;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.jalrezaPakCidRepository = jalrezaPakCidRepository;

            // The calculator shares the description section option handler injected above, so
            // section validation and property calculation read the same options.
            this.distributorPropertyCalculator = new DistributorPropertyCalculator(distributorProductDescriptionSectionOptionQueryHandler);
        }

        /// <summary>
        /// Creates a distributor from imported data; unlike a plain create it also requires a
        /// legacy id and checks that no other distributor already has it.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorImportRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The new id is written into the command's identifier before the aggregate is built,
            // so the aggregate and the stored record both carry it.
            command.Identifier.Id = await this.distributorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            // Each check throws ObjectAlreadyExistsException on a conflict; name and legacy id are
            // also required by their checks, while an empty abbreviation is skipped.
            await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateLegacyIdIsNotIsUseAsync(command.Request.LegacyId, cancellationToken).ConfigureAwait(false);
            await ValidateAbbreviationIsNotIsUseAsync(command.Request.Abbreviation, cancellationToken).ConfigureAwait(false);

            // The aggregate takes its initial state from the request; InsertAsync then receives
            // both the aggregate and the request along with the creating user.
            var aggregate = new Aggregate.DistributorAggregate(command.Identifier, command.Request);

            var model = await this.distributorRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            // Calculated properties are added to the model the repository returned, so callers get
            // them without a second query.
            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Same flow as import but without a legacy id, so only name and abbreviation are checked
        /// for reuse.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.Id = await this.distributorIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateAbbreviationIsNotIsUseAsync(command.Request.Abbreviation, cancellationToken).ConfigureAwait(false);

            var aggregate = new Aggregate.DistributorAggregate(command.Identifier, command.Request);

            // Insert returns the stored model, which is what callers receive after the properties
            // are added.
            var model = await this.distributorRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Updates the general fields; the uniqueness checks run only for fields whose value
        /// actually changes.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            // The ETag must be a non-empty string; it travels in the identifier that LoadAsync
            // receives.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Name is validated before it is lowercased below; a null name would otherwise throw
            // NullReferenceException at the comparison.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // Compared case-insensitively, so changing only the letter case, for example 'north'
            // to 'North', skips the uniqueness query.
            if (aggregate.Aggregate.Name.ToLowerInvariant() != command.Request.Name.ToLowerInvariant())
            {
                await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // The null-conditional calls make two null abbreviations compare equal; clearing an
            // abbreviation does run the check, which returns at once for null or empty input.
            if (aggregate.Aggregate.Abbreviation?.ToLowerInvariant() != command.Request.Abbreviation?.ToLowerInvariant())
            {
                await ValidateAbbreviationIsNotIsUseAsync(command.Request.Abbreviation, cancellationToken).ConfigureAwait(false);
            }

            // The aggregate is changed in memory first; UpdateAsync then gets the changed
            // aggregate together with the original request.
            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Purchase URL options get no checks beyond the non-null request and the ETag; the request
        /// is applied to the loaded aggregate as is.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangePurchaseUrlOptionsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Changes only the legacy id, with the same load, apply, save and calculate sequence as
        /// the other change handlers.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeLegacyIdRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // A null legacy id skips the uniqueness check and is applied directly; keeping the
            // current value also skips it, so no query is made for the distributor's own id.
            if (command.Request.LegacyId != null
                && aggregate.Aggregate.LegacyId != command.Request.LegacyId)
            {
                await ValidateLegacyIdIsNotIsUseAsync(command.Request.LegacyId, cancellationToken).ConfigureAwait(false);
            }

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Adds a category by applying the request to the loaded aggregate and saving it; no
        /// category fields are checked in this method.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateCategoryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Changes an existing category through the aggregate; which category is meant is read by
        /// the aggregate from the request.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeCategoryRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Adds a region; its locations are checked before the distributor is read.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRegionRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Locations are optional; each one goes through NormalizeAndValidateAsync before the
            // aggregate is loaded, so an invalid address throws before any read or write.
            if (command.Request.Locations != null)
            {
                foreach (var location in command.Request.Locations)
                {
                    await this.streetAddressValidator.NormalizeAndValidateAsync(location, cancellationToken).ConfigureAwait(false);
                }
            }

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Changes an existing region with the same address checks as region creation.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRegionRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Here the locations sit one level deeper, on the nested Request of the change
            // request.
            if (command.Request.Request.Locations != null)
            {
                foreach (var location in command.Request.Request.Locations)
                {
                    await this.streetAddressValidator.NormalizeAndValidateAsync(location, cancellationToken).ConfigureAwait(false);
                }
            }

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Makes the set of products in a region equal to the requested ids by adding the region to
        /// newly listed products and removing it from products no longer listed; it returns
        /// nothing.
        /// </summary>
        public async Task HandleAsync(DistributorCommand<DistributorChangeRegionProductsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The aggregate is loaded only to confirm the region exists; it is neither changed nor
            // saved here, and no ETag is required.
            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.RegionId, nameof(command.Request.RegionId));

            // A distributor with no regions, or without this region id, gets
            // ObjectNotFoundException before any product is touched.
            if (aggregate.Aggregate.Regions == null || aggregate.Aggregate.Regions.All(r => r.Id != command.Request.RegionId))
            {
                throw new ObjectNotFoundException($"Region {command.Request.RegionId} not found");
            }

            // Paged is false so every product currently in the region takes part in the comparison
            // below.
            var existingProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                                                                                         {
                                                                                             DistributorId = command.Identifier.Id,
                                                                                             RegionId = command.Request.RegionId,
                                                                                             Paged = false,
                                                                                         }, cancellationToken).ConfigureAwait(false)).Items;

            // A null ProductIds list means the region should end up with no products; the hash set
            // also drops duplicate ids.
            var newProductIdHashSet = command.Request.Request.ProductIds == null
                                          ? new HashSet<string>()
                                          : new HashSet<string>(command.Request.Request.ProductIds);

            // Keyed by product id; ToDictionary throws ArgumentException if the query returns the
            // same id twice.
            var productDictionary = existingProducts?.ToDictionary(p => p.Id) ?? new Dictionary<string, DistributorProductModel>();

            // Example: the region holds {A, B} and the request lists {B, C}; C is added, A is
            // removed and B is left alone.
            var productIdsToAdd = newProductIdHashSet.Where(i => !productDictionary.ContainsKey(i)).ToList();

            var productIdsToRemove = productDictionary.Values.Where(p => !newProductIdHashSet.Contains(p.Id)).Select(p => p.Id).ToList();

            // Each product gets its own command, awaited one at a time with additions first; if
            // one fails, the commands already sent stay applied.
            if (productIdsToAdd.Any())
            {
                foreach (var productId in productIdsToAdd)
                {
                    await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductAddRegionIdRequest>(new DistributorProductIdentifier(command.Identifier.Id, productId),
                                                                                                                                                new DistributorProductAddRegionIdRequest {RegionId = command.Request.RegionId},
                                                                                                                                                command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
            }

            if (productIdsToRemove.Any())
            {
                foreach (var productId in productIdsToRemove)
                {
                    await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductRemoveRegionIdRequest>(new DistributorProductIdentifier(command.Identifier.Id, productId),
                                                                                                                                                   new DistributorProductRemoveRegionIdRequest {RegionId = command.Request.RegionId},
                                                                                                                                                   command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Same sync as the region handler, keyed by category; the product query filters on a
        /// one-element CategoryIds list.
        /// </summary>
        public async Task HandleAsync(DistributorCommand<DistributorChangeCategoryProductsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.CategoryId, nameof(command.Request.CategoryId));

            // A distributor with no categories, or without this category id, gets
            // ObjectNotFoundException before any product is touched.
            if (aggregate.Aggregate.Categories == null || aggregate.Aggregate.Categories.All(r => r.Id != command.Request.CategoryId))
            {
                throw new ObjectNotFoundException($"Category {command.Request.CategoryId} not found");
            }

            var existingProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery()
                                                                                         {
                                                                                             DistributorId = command.Identifier.Id,
                                                                                             CategoryIds = new List<string> {command.Request.CategoryId},
                                                                                             Paged = false,
                                                                                         }, cancellationToken).ConfigureAwait(false)).Items;

            // As with regions, a null list empties the category and duplicate ids collapse into
            // one.
            var newProductIdHashSet = command.Request.Request.ProductIds == null
                                          ? new HashSet<string>()
                                          : new HashSet<string>(command.Request.Request.ProductIds);

            var productDictionary = existingProducts?.ToDictionary(p => p.Id) ?? new Dictionary<string, DistributorProductModel>();

            var productIdsToAdd = newProductIdHashSet.Where(i => !productDictionary.ContainsKey(i)).ToList();

            var productIdsToRemove = productDictionary.Values.Where(p => !newProductIdHashSet.Contains(p.Id)).Select(p => p.Id).ToList();

            if (productIdsToAdd.Any())
            {
                foreach (var productId in productIdsToAdd)
                {
                    await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductAddCategoryIdRequest>(new DistributorProductIdentifier(command.Identifier.Id, productId),
                                                                                                                                                  new DistributorProductAddCategoryIdRequest {CategoryId = command.Request.CategoryId},
                                                                                                                                                  command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
            }

            if (productIdsToRemove.Any())
            {
                foreach (var productId in productIdsToRemove)
                {
                    await this.distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductRemoveCategoryIdRequest>(new DistributorProductIdentifier(command.Identifier.Id, productId),
                                                                                                                                                     new DistributorProductRemoveCategoryIdRequest {CategoryId = command.Request.CategoryId},
                                                                                                                                                     command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Changes the published state through the usual sequence of ETag check, load, apply, save
        /// and property calculation.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangePublishedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Adds a rank by applying the request to the loaded aggregate; no rank fields are checked
        /// in this method.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorCreateRankRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Changes an existing rank through the aggregate with the usual load, apply and save
        /// sequence.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeRankRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Reorders ranks; the order itself is applied by the aggregate from the request.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeOrderRanksRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Stores an uploaded image for a rank and records it on that rank.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorUploadImageRankRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            // Both the ETag and the rank id must be non-empty before anything is loaded.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.RankId, nameof(command.Request.RankId));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The size limit is checked after the load but before the image is stored, so an
            // oversized file never reaches the image repository; a file of exactly 6,000,000 bytes
            // is accepted.
            if (command.Request.File.Length > 6000000)
            {
                throw new System.InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            // The image is stored first, keyed by the distributor identifier and rank id; if the
            // later update fails, the stored image is not removed in this method.
            var image = await this.distributorImageRepository.InsertAsync(command.Identifier, command.Request.RankId, command.Request.File, cancellationToken).ConfigureAwait(false);

            // The stored image is wrapped in a change-image request for the rank; that request,
            // not the upload request, is applied and passed to UpdateAsync.
            var request = new DistributorChangeImageRankRequest()
                          {
                              RankId = command.Request.RankId,
                              Request = new DistributorRankChangeImageRequest {Image = image}
                          };

            aggregate.Aggregate.Apply(request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Clears the rank image through the aggregate only; the image repository is not called
        /// here.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorRemoveImageRankRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Replaces the description sections after checking every requested section id.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorCommand<DistributorChangeDecriptionSectionsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // Section ids are checked before loading, so an unknown id throws
            // ObjectNotFoundException without reading the distributor.
            await ValidateDescriptionSectionIdsAsync(command.Request.DescriptionSectionIds, cancellationToken).ConfigureAwait(false);

            var aggregate = await this.distributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            var model = await this.distributorRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);

            await this.distributorPropertyCalculator.AddPropertiesAsync(model, null, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when another distributor already has this legacy id.
        /// </summary>
        private async Task ValidateLegacyIdIsNotIsUseAsync(string legacyId, CancellationToken cancellationToken = default)
        {
            // The legacy id is required here, so an import with no legacy id fails with the
            // validator's exception.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(legacyId, nameof(legacyId));

            // One match is enough to show the id is taken, so the page is capped at a single item.
            var existing = await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery {LegacyId = legacyId, PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel {MaxItemCount = 1}}, cancellationToken).ConfigureAwait(false);

            if (existing.Items != null
                && existing.Items.Any())
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException($"LegacyId '{legacyId}' is already in use");
            }
        }

        /// <summary>
        /// Throws ObjectNotFoundException for the first requested id that is not a known
        /// description section option.
        /// </summary>
        private async Task ValidateDescriptionSectionIdsAsync(IEnumerable<string> sectionIds, CancellationToken cancellationToken = default)
        {
            // Null or empty input is accepted and leaves nothing to check.
            if (sectionIds == null
                || !sectionIds.Any())
            {
                return;
            }

            // All section options are loaded once and put in a hash set, so each requested id is
            // looked up in constant time.
            var sections = await this.distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(new DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);

            var sectionOptionHashSet = new HashSet<string>();

            if (sections != null
                && sections.Any())
            {
                sectionOptionHashSet.UnionWith(sections.Select(s => s.Id));
            }

            // The first unknown id stops the loop; with options {s1, s2}, input {s1, s3} throws
            // for s3.
            foreach (var sectionId in sectionIds)
            {
                if (!sectionOptionHashSet.Contains(sectionId))
                {
                    throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException($"DistributorProductDescriptionSectionOption {sectionId} not found.");
                }
            }
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when the name query finds any distributor.
        /// </summary>
        private async Task ValidateNameIsNotIsUseAsync(string name, CancellationToken cancellationToken = default)
        {
            // Name is mandatory, unlike abbreviation, which may be empty.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(name, "Name");

            // The query is unpaged; any returned item means the name is taken.
            var existing = (await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery {Name = name, Paged = false}, cancellationToken).ConfigureAwait(false)).Items;

            if (existing != null
                && existing.Any())
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException($"Name '{name}' is already in use");
            }
        }

        /// <summary>
        /// Null or empty abbreviations are allowed and never checked, so any number of distributors
        /// may have none.
        /// </summary>
        private async Task ValidateAbbreviationIsNotIsUseAsync(string abbreviation, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(abbreviation))
            {
                return;
            }

            var existing = (await this.distributorQueryHandler.HandleAsync(new DistributorGetAllQuery {Abbreviation = abbreviation, Paged = false}, cancellationToken).ConfigureAwait(false)).Items;

            if (existing != null
                && existing.Any())
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException($"Abbreviation '{abbreviation}' is already in use");
            }
        }

        /// <summary>
        /// Returns one option per requested in-stock product, in request order, with a quantity per
        /// packet set only for products that can go into a pak; products that are out of stock or
        /// not found are left out.
        /// </summary>
        public async Task<IEnumerable<DistributorJalrezaCreatePakOptionModel>> HandleAsync(DistributorCommand<DistributorJalrezaCreatePakOptionsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // A missing or empty product list yields an empty result rather than an error.
            if (command.Request.Products == null || !command.Request.Products.Any())
            {
                //just don't return any options
                return new List<DistributorJalrezaCreatePakOptionModel>();
            }

            // Every product must belong to the configured distributor; one foreign product rejects
            // the whole request.
            if (command.Request.Products.Where(p => p.DistributorId != this.distributorJalrezaConfig.DistributorId).Any())
            {
                throw new System.InvalidOperationException("All products must be JALREZA products");
            }
            
            // Loads the requested products unpaged and in the requested language, so the display
            // summaries built below use that language.
            var products = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                                                                       {
                                                                           Ids = command.Request.Products.Select(p => p.Id),
                                                                           DistributorId = this.distributorJalrezaConfig.DistributorId,
                                                                           Paged = false,
                                                                           Language = command.Request.Language
                                                                       }, cancellationToken).ConfigureAwait(false)).Items;

            if (products == null || !products.Any())
            {
                return new List<DistributorJalrezaCreatePakOptionModel>();
            }

            // Out-of-stock products are dropped here and never appear in the result.
            products = products.Where(p => IsInStock(p)).ToList();

            if (!products.Any())
            {
                return new List<DistributorJalrezaCreatePakOptionModel>();
            }

            // Ids of in-stock products; requested products not in this set are skipped in the loop
            // below.
            var inStockProductIds = new HashSet<string>(products.Select(p => p.Id));

            // A product counts as pak-compatible when its category ids include the configured pak
            // category id.
            var pakComptableProductIds = products.Where(p => p.CategoryIds.Contains(this.distributorJalrezaConfig.PakCompatableDistributorProductCateogryId)).Select(p => p.Id);

            var pakComptableProductHashSet = pakComptableProductIds.Any() ? new HashSet<string>(pakComptableProductIds) : new HashSet<string>();

            // Interval lookup in the request language, used to read TimesPerDay for each dosage
            // option.
            var dosageIntervals = await this.distributorProductToDisplaySummaryConverter.GetDosageIntervalDictionaryAsync(command.Request.Language).ConfigureAwait(false);

            var jalrezaPakOptions = new List<DistributorJalrezaCreatePakOptionModel>();

            foreach (var product in command.Request.Products)
            {
                if (inStockProductIds.Contains(product.Id))
                {
                    // Stays null for products that cannot go into a pak; such products are still
                    // returned, only without a quantity.
                    int? quantityPerPacket = null;
                    
                    if (pakComptableProductHashSet.Contains(product.Id) && product.DosageOption != null)
                    {
                        // The dose amount is turned into a decimal and then tested for being a
                        // whole number: 2.0 passes, 1.5 fails.
                        var doseAmount = DistributorProductDosageOptionAmountAsDecimalCalculator.Calculate(product.DosageOption.Amount);
                        var doseAmountIsIntegerValue = doseAmount == (int)doseAmount;
                        // Largest pak quantity the configured purchase options cover: with a
                        // lowest quantity of 4 and five pak option ids this is 4 + 5 - 1 = 8.
                        var highestAllowableDoseAmount = this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket + this.distributorJalrezaConfig.CustomPakPurchaseOptionIds.Count() - 1;

                        // When the interval id is missing, FirstOrDefault gives a default pair
                        // whose Value is null, which the next check catches.
                        var interval = dosageIntervals.Where(di => di.Key == product.DosageOption.IntervalId).FirstOrDefault();

                        if (interval.Value != null)
                        {
                            // Daily total is the dose amount times TimesPerDay.
                            var dosesPerDay = doseAmount * interval.Value.TimesPerDay;

                            var doesDosesPerDayAmountDivisionByTwoResultInAHalfPill = interval.Value.TimesPerDay == 2;

                            // All four must hold: whole dose, twice-daily interval, dose within
                            // the largest pak quantity, and an even daily total. With a whole dose
                            // taken twice a day the daily total is always even and halving it
                            // gives back the dose, so dose 2 twice a day gives 4 per day and 2 per
                            // packet.
                            if (doseAmountIsIntegerValue 
                                && doesDosesPerDayAmountDivisionByTwoResultInAHalfPill
                                && doseAmount <= highestAllowableDoseAmount 
                                && dosesPerDay %2 == 0)
                            {
                                quantityPerPacket = decimal.ToInt32(dosesPerDay / 2);
                            }
                        }
                    }
                    // The summary comes from the loaded product with the requested id; it exists
                    // because that id passed the in-stock check.
                    var productModel = await this.distributorProductToDisplaySummaryConverter.ConvertToDisplaySummaryAsync(products.Where(p => p.Id == product.Id).First(), command.Request.Language).ConfigureAwait(false);
                    jalrezaPakOptions.Add(new DistributorJalrezaCreatePakOptionModel {Product = productModel, QuantityPerPacket = quantityPerPacket});
                    quantityPerPacket = null;
                }
            }

            // A single pak-eligible product cannot form a pak on its own, so its quantity is
            // cleared.
            var pakOptions = jalrezaPakOptions.Where(po => po.QuantityPerPacket.HasValue).ToList();
            if (pakOptions.Count() == 1)
            {
                pakOptions.Single().QuantityPerPacket = null;
            }
            // Re-read after that clear so the total below counts only products still eligible.
            pakOptions = jalrezaPakOptions.Where(po => po.QuantityPerPacket.HasValue).ToList();
            if (pakOptions.Any())
            {
                // If the combined quantity is below the lowest pak quantity no pak can hold them,
                // so every quantity is cleared; quantities 2 and 1 with a lowest of 4 sum to 3 and
                // are all reset.
                if (pakOptions.Sum(po => po.QuantityPerPacket.Value) < this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket)
                {
                    foreach (var jalrezaPakOption in pakOptions)
                    {
                        jalrezaPakOption.QuantityPerPacket = null;
                    }
                }
            }

            return jalrezaPakOptions;
        }

        /// <summary>
        /// A product is in stock when it has at least one purchase option whose InStock is not
        /// false; a null product, or one with no options, counts as out of stock.
        /// </summary>
        private static bool IsInStock(DistributorProductModel product)
        {
            if (product?.PurchaseOptions == null
                || !product.PurchaseOptions.Any())
            {
                return false;
            }

            if (product.PurchaseOptions.All(o => o.InStock == false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Single throws InvalidOperationException if the cart product is missing from the loaded
        /// list or appears in it more than once.
        /// </summary>
        private static bool IsProductInStock(DistributorJalrezaShoppingCartProductModel shoppingCartProduct, IEnumerable<DistributorProductModel> products)
        {
            return IsInStock(products.Single(p => p.Id == shoppingCartProduct.Id));
        }

        /// <summary>
        /// Turns the chosen products into purchase options, plain or grouped into paks, and returns
        /// the store cart URL that adds them.
        /// </summary>
        public async Task<DistributorJalrezaShoppingCartUrlModel> HandleAsync(DistributorCommand<DistributorJalrezaCreateShoppingCartUrlRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // Every listed product must belong to the configured distributor; one foreign product
            // rejects the request.
            if (command.Request.Products?.Where(p => p.DistributorId != this.distributorJalrezaConfig.DistributorId).Any() == true)
            {
                throw new System.InvalidOperationException("All products must be JALREZA products");
            }

            // Account and client ids are required because the URL needs the account's referral
            // code and the client's name.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.AccountId, nameof(command.Request.AccountId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.ClientId, nameof(command.Request.ClientId));

            // Stock and purchase options are read from the stored products, not from the request.
            var products = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                                                                       {
                                                                           Ids = command.Request.Products.Select(p => p.Id),
                                                                           DistributorId = this.distributorJalrezaConfig.DistributorId,
                                                                           Paged = false
                                                                       }, cancellationToken).ConfigureAwait(false)).Items;

            // Filled in two passes, first products without a quantity per packet and then pak
            // products; item numbering in the URL follows this order.
            var jalrezaProductPurchaseOptions = new List<JalrezaProductPurchaseOption>();

            UpdateJalrezaProductPurchaseOptionsForIndividualProducts(command, products, jalrezaProductPurchaseOptions);

            UpdateJalrezaProductPurchaseOptionsForPakCompatableProducts(command, products, jalrezaProductPurchaseOptions);

            // Pak ids are created while the URL is built, one per pak purchase option.
            var jalrezaShoppingCartUsrlString = await GenerateJalrezaShoppingCartUrl(jalrezaProductPurchaseOptions, command.Request).ConfigureAwait(false);

            return new DistributorJalrezaShoppingCartUrlModel
                   {
                       Url = jalrezaShoppingCartUsrlString
                   };
        }

        /// <summary>
        /// Adds pak-compatible in-stock cart products as pak purchase options, splitting them
        /// across several paks when their total is above the largest pak size and falling back to
        /// individual purchase options when a total is below the smallest.
        /// </summary>
        private void UpdateJalrezaProductPurchaseOptionsForPakCompatableProducts(DistributorCommand<DistributorJalrezaCreateShoppingCartUrlRequest> command, IEnumerable<DistributorProductModel> products, List<JalrezaProductPurchaseOption> jalrezaProductPurchaseOptions)
        {
            // Only cart products that carry a quantity per packet and are in stock take part;
            // out-of-stock ones are left out of the cart entirely.
            var pakCompatableProducts = command.Request.Products.Where(p => p.QuantityPerPacket.HasValue).Where(p => IsProductInStock(p, products)).ToList();

            if (!pakCompatableProducts.Any())
            {
                return;
            }

            var pakCompatableProductNames = pakCompatableProducts.Select(p => p.Id).ToList();

            var pakQty = pakCompatableProducts.Sum(p => p.QuantityPerPacket.Value);

            // Below the lowest pak size there is no pak to hold them, so each product is bought
            // individually instead.
            if (pakQty < this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket)
            {
                foreach (var pakCompatableProduct in pakCompatableProducts)
                {
                    AddProductAsIndividualProduct(pakCompatableProduct.Id, products, jalrezaProductPurchaseOptions);
                }
                return;
            }

            // With a lowest size of 4 and five pak option ids, sizes 4 to 8 map to list indexes 0
            // to 4.
            var highestPakAmount = this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket + this.distributorJalrezaConfig.CustomPakPurchaseOptionIds.Count() - 1;

            // Everything fits in one pak: a total of 6 picks index 6 - 4 = 2.
            if (pakQty <= highestPakAmount)
            {
                var productId = this.distributorJalrezaConfig.CustomPakPurchaseOptionIds.ToList()[pakQty - this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket];

                // One pak is bought once; its details list every product with its packet quantity,
                // the same for morning and evening.
                jalrezaProductPurchaseOptions.Add(new JalrezaProductPurchaseOption
                                              {
                                                  ProductId = productId,
                                                  Quantity = 1,
                                                  PakDetails = new JalrezaPakDetails
                                                               {
                                                                   DescriptionForCart = GetJalrezaPakProductsSummaryForCart(pakCompatableProducts, products),
                                                                   Evening = GetJalrezaPakProducts(pakCompatableProducts, products),
                                                                   Morning = GetJalrezaPakProducts(pakCompatableProducts, products),
                                                                   Nutrients = GetJalrezaPakNutrientsSummary(pakCompatableProducts, products)
                                                               }
                                              });
                return;
            }

            // Larger totals are packed greedily in ascending quantity order, filling a pak until
            // the next product would overflow it.
            var pakCPToBeProcessed = pakCompatableProducts.OrderBy(p => p.QuantityPerPacket).ToList();

            var pakCPsForPak = new List<DistributorJalrezaShoppingCartProductModel>();

            for (var i = 0; i < pakCPToBeProcessed.Count; i++)
            {
                var pakCP = pakCPToBeProcessed[i];

                // Quantity already placed in the pak being built.
                var currentPakQty = pakCPsForPak.Sum(p => p.QuantityPerPacket.Value);

                var pakCPQty = pakCP.QuantityPerPacket;

                var newPakQty = currentPakQty + pakCPQty;

                // Whether the current product still fits in the pak being built.
                var newPakQtyCanFitInPak = newPakQty <= highestPakAmount;

                var nextIndex = i + 1;

                // The following product, or null when the current one is last.
                var nextPakCp = nextIndex < pakCPToBeProcessed.Count ? pakCPToBeProcessed[nextIndex] : null;

                var wouldNotFitInAPakNoMatterWhat = false;

                // True when the following product is the final one in the list.
                var isLastProduct = nextIndex == pakCPToBeProcessed.Count - 1;

                // The look-ahead runs only when the current product fits and the product after it
                // is the final one.
                if (nextPakCp != null
                    && newPakQtyCanFitInPak
                    && isLastProduct)
                {
                    // True when adding the final product as well would overflow the pak.
                    var isNextPakQtyMorethanCurrentPakQty = (newPakQty + nextPakCp.QuantityPerPacket) > highestPakAmount;

                    // True when the final product alone is below the lowest pak size, so on its
                    // own it could only be bought individually.
                    var dontFitIfLastProductIsAdded = nextPakCp.QuantityPerPacket < this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket;

                    // Then the pak is closed early so the current product starts a new pak
                    // together with the final one. With sizes 4 to 8 and quantities 2, 3, 3, 3,
                    // the 2 and 3 make a pak of 5 and the last two 3s make a pak of 6, instead of
                    // a pak of 8 with a lone 3 left over.
                    if (isNextPakQtyMorethanCurrentPakQty && dontFitIfLastProductIsAdded)
                    {
                        wouldNotFitInAPakNoMatterWhat = true;
                    }
                }

                // When the current product overflows, or the look-ahead asks for an early close,
                // the pak built so far is emitted with the option id for its total.
                if (!newPakQtyCanFitInPak || wouldNotFitInAPakNoMatterWhat)
                {
                    if (pakCPsForPak.Any())
                    {
                        // The index is the pak's total minus the lowest size, as in the single-pak
                        // case.
                        var productId = this.distributorJalrezaConfig.CustomPakPurchaseOptionIds.ToList()[currentPakQty - this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket];
                        jalrezaProductPurchaseOptions.Add(new JalrezaProductPurchaseOption
                                                      {
                                                          ProductId = productId,
                                                          Quantity = 1,
                                                          PakDetails = new JalrezaPakDetails
                                                                       {
                                                                           DescriptionForCart = GetJalrezaPakProductsSummaryForCart(pakCPsForPak, products),
                                                                           Morning = GetJalrezaPakProducts(pakCPsForPak, products),
                                                                           Evening = GetJalrezaPakProducts(pakCPsForPak, products),
                                                                           Nutrients = GetJalrezaPakNutrientsSummary(pakCPsForPak, products),
                                                                       }
                                                      });
                        // Cleared so the current product, added just below, opens the next pak.
                        pakCPsForPak.Clear();
                    }
                }

                // The current product always joins the pak being built, after any close above.
                pakCPsForPak.Add(pakCP);
            }

            // Whatever remains after the loop becomes a last pak if it reaches the lowest size,
            // otherwise its products are bought individually. With sizes 4 to 8 and quantities 2,
            // 3, 3, 4, the loop closes a pak of 8 and the remaining 4 becomes a pak at index 0.
            if (pakCPsForPak.Any())
            {
                var qty = pakCPsForPak.Sum(p => p.QuantityPerPacket.Value);
                if (qty < this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket)
                {
                    foreach (var pakCompatableProduct in pakCPsForPak)
                    {
                        AddProductAsIndividualProduct(pakCompatableProduct.Id, products, jalrezaProductPurchaseOptions);
                    }
                }
                else
                {
                    var productId = this.distributorJalrezaConfig.CustomPakPurchaseOptionIds.ToList()[qty - this.distributorJalrezaConfig.CustomPakLowestQuantityPerPacket];
                    jalrezaProductPurchaseOptions.Add(new JalrezaProductPurchaseOption
                                                  {
                                                      ProductId = productId,
                                                      Quantity = 1,
                                                      PakDetails = new JalrezaPakDetails
                                                                   {
                                                                       DescriptionForCart = GetJalrezaPakProductsSummaryForCart(pakCPsForPak, products),
                                                                       Morning = GetJalrezaPakProducts(pakCPsForPak, products),
                                                                       Evening = GetJalrezaPakProducts(pakCPsForPak, products),
                                                                       Nutrients = GetJalrezaPakNutrientsSummary(pakCPsForPak, products)
                                                                   }
                                                  });
                }
            }
        }

        /// <summary>
        /// Cart products without a quantity per packet that are in stock each become one individual
        /// purchase option; out-of-stock ones are skipped.
        /// </summary>
        private static void UpdateJalrezaProductPurchaseOptionsForIndividualProducts(DistributorCommand<DistributorJalrezaCreateShoppingCartUrlRequest> command, IEnumerable<DistributorProductModel> products, List<JalrezaProductPurchaseOption> jalrezaProductPurchaseOptions)
        {
            foreach (var productId in command.Request.Products.Where(p => !p.QuantityPerPacket.HasValue).Where(p => IsProductInStock(p, products)).Select(p => p.Id))
            {
                AddProductAsIndividualProduct(productId, products, jalrezaProductPurchaseOptions);
            }
        }

        /// <summary>
        /// Buys the product's first purchase option not marked out of stock, with quantity 1; the
        /// option id, not the product id, goes into the cart.
        /// </summary>
        private static void AddProductAsIndividualProduct(string productId, IEnumerable<DistributorProductModel> products, List<JalrezaProductPurchaseOption> jalrezaProductPurchaseOptions)
        {
            var purchaseOption = products.Single(p => p.Id == productId).PurchaseOptions.Where(o => o.InStock != false).First();

            jalrezaProductPurchaseOptions.Add(new JalrezaProductPurchaseOption {ProductId = purchaseOption.Id, Quantity = 1});
        }

        /// <summary>
        /// One line per pak product in the form '(2) Name', used as the description inside the cart
        /// personalization value.
        /// </summary>
        private string GetJalrezaPakProductsSummaryForCart(List<DistributorJalrezaShoppingCartProductModel> pakCompatableProducts, IEnumerable<DistributorProductModel> products)
        {
            var summary = new StringBuilder();

            foreach (var pakCompatableProduct in pakCompatableProducts)
            {
                var productModel = products.Where(p => p.Id == pakCompatableProduct.Id).First();
                summary.AppendLine($"({pakCompatableProduct.QuantityPerPacket}) {productModel.Name}");
            }

            return summary.ToString();
        }

        /// <summary>
        /// Sends the pak's morning, evening and nutrient details with the source name and client
        /// name to the repository, which returns the pak id as a string.
        /// </summary>
        private async Task<string> CreateJalrezaPakCidAsync(JalrezaPakDetails pakDetails, string bratalorSourceSystem, string clientName)
        {
            var pakCidRequest = new JalrezaPakCidRequest()
                                {
                                    Source = bratalorSourceSystem,
                                    ClientName = clientName,
                                    Morning = pakDetails.Morning,
                                    Evening = pakDetails.Evening,
                                    Nutrients = pakDetails.Nutrients
                                };
            return await this.jalrezaPakCidRepository.CreateJalrezaPakCidAsync(pakCidRequest).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the cart URL from the base address, the fixed clear, affiliate and source
        /// parameters, one numbered item and quantity pair per purchase option, personalization for
        /// paks, a continue-shopping parameter and the referral code as a fragment.
        /// </summary>
        private async Task<string> GenerateJalrezaShoppingCartUrl(List<JalrezaProductPurchaseOption> jalrezaProductPurchaseOptions, DistributorJalrezaCreateShoppingCartUrlRequest request)
        {
            var accountModel = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery()
                                                                          {
                                                                              Id = request.AccountId,
                                                                          }).ConfigureAwait(false);
            
            // The referral code comes from the account's distributor settings entry whose id
            // matches the configured distributor; a missing level at any point yields null.
            var jalrezaPractitionerReferalCode = accountModel.Settings?.Distributors?.Where(d => d.Id == this.distributorJalrezaConfig.DistributorId).FirstOrDefault()?.ReferralCode;
            if (string.IsNullOrEmpty(jalrezaPractitionerReferalCode))
            {
                // The exception carries a named data key in addition to its message, and no URL is
                // built.
                var exception = new ObjectNotFoundException("Jalreza Practitioner Referral Code Not Found");
                exception.AddToData("JalrezaReferralCodeNotFound", null);
                throw exception;
            }

            var client = await this.clientQueryHandler.HandleAsync(new Domain.Client.Queries.ClientGetByIdQuery()
                                                                   {
                                                                       Id = request.ClientId,
                                                                       AccountId = request.AccountId
                                                                   }).ConfigureAwait(false);
            // Short form of the client's name; it goes into each pak id request and each
            // personalization value.
            var bratalorClient = client.PersonInfo.Name.ToShort();

            // The query string starts with clear=true; the two fixed literals below are the
            // affiliate value and the source name that is also sent with each pak id request.
            var cartUrlBuilder = new StringBuilder(this.distributorJalrezaConfig.StoreBaseAddress);
            cartUrlBuilder.Append("?clear=true");
            var bratalorSourceSystemForAffiliateParams = "BRATALOR";
            cartUrlBuilder.Append($"&a={bratalorSourceSystemForAffiliateParams}");
            var bratalorSourceSystemForPak = "bratalor";
            cartUrlBuilder.Append($"&ss={bratalorSourceSystemForPak}");

            // Index shared by itemid_, qty_ and personalization_ of the same option: two options
            // give itemid_0 with qty_0 and itemid_1 with qty_1.
            int count = 0;
            foreach (var jalrezaProductPurchaseOption in jalrezaProductPurchaseOptions)
            {
                cartUrlBuilder.Append($"&itemid_{count}={jalrezaProductPurchaseOption.ProductId}&qty_{count}={jalrezaProductPurchaseOption.Quantity}");

                if (jalrezaProductPurchaseOption.PakDetails != null)
                {
                    // A new pak id is created for every pak option while the URL is built, so each
                    // call to this handler requests new ids.
                    var cid = await CreateJalrezaPakCidAsync(jalrezaProductPurchaseOption.PakDetails, bratalorSourceSystemForPak, bratalorClient).ConfigureAwait(false);

                    // Client name, cart description and pak id are joined with '|' and
                    // URL-encoded, since the description contains line breaks.
                    var personalization = WebUtility.UrlEncode($"{bratalorClient}|{jalrezaProductPurchaseOption.PakDetails.DescriptionForCart}|{cid}");

                    cartUrlBuilder.Append($"&personalization_{count}={personalization}");
                }

                count++;
            }

            var continueShopping = "https://www.store.example/all-products";
            cartUrlBuilder.Append($"&continueshopping={continueShopping}");
            // The referral code goes after '#', so it forms the URL fragment rather than a query
            // parameter.
            if (!string.IsNullOrEmpty(jalrezaPractitionerReferalCode))
            {
                cartUrlBuilder.Append($"#code={jalrezaPractitionerReferalCode}");
            }

            var jalrezaShoppingCartUrlString = cartUrlBuilder.ToString();
            return jalrezaShoppingCartUrlString;
        }

        /// <summary>
        /// Each pak product becomes an entry holding its first purchase option not marked out of
        /// stock and its packet quantity; the option id must parse as an integer or int.Parse
        /// throws FormatException.
        /// </summary>
        private List<JalrezaPakProduct> GetJalrezaPakProducts(List<DistributorJalrezaShoppingCartProductModel> pakCompatableProducts, IEnumerable<DistributorProductModel> products)
        {
            var jalrezaPakProducts = new List<JalrezaPakProduct>();
            foreach (var pakCompatableProduct in pakCompatableProducts)
            {
                var pakCompatablProductModel = products.Where(p => p.Id == pakCompatableProduct.Id).First();
                var pakCompatableProductPurchaseOption = products.Where(p => p.Id == pakCompatableProduct.Id).Single().PurchaseOptions.Where(o => o.InStock != false).First();
                jalrezaPakProducts.Add(new JalrezaPakProduct
                                   {
                                       ProductId = int.Parse(pakCompatableProductPurchaseOption.Id),
                                       Quantity = pakCompatableProduct.QuantityPerPacket.Value
                                   });
            }
            return jalrezaPakProducts;
        }

        /// <summary>
        /// Builds the product lines once and writes them under a 'Morning:' heading and again under
        /// an 'Evening:' heading, so one product with quantity 2 appears as '(2) Name' in both
        /// sections.
        /// </summary>
        private string GetJalrezaPakNutrientsSummary(List<DistributorJalrezaShoppingCartProductModel> pakCompatableProducts, IEnumerable<DistributorProductModel> products)
        {
            var nutrientSummary = new StringBuilder();

            foreach (var pakCompatableProduct in pakCompatableProducts)
            {
                var productModel = products.Where(p => p.Id == pakCompatableProduct.Id).First();
                nutrientSummary.AppendLine($"({pakCompatableProduct.QuantityPerPacket}) {productModel.Name}");
            }

            var summary = new StringBuilder();

            summary.AppendLine("Morning:");
            summary.Append(nutrientSummary);

            summary.AppendLine("Evening:");
            summary.Append(nutrientSummary);

            return summary.ToString();
        }
    }
}
