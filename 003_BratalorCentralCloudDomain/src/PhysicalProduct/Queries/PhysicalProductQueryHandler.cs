/*
 * Builds physical product views by reading products through the product reader and joining each to
 * its billing component, whose handle equals the product id, for the name, description, price
 * point and unit price. Non-paged requests walk every reader page through GetAllAsync, and
 * components are always loaded as a full list for one product family through
 * GetAllChargifyComponentsAsync. Prices come from the component's default price point, and for any
 * currency other than USD, SetCurrencyPriceIfNeededAsync replaces them with that price point's
 * rounded currency price or throws. The cached entry points first normalize the currency, because
 * it is part of every cache key. Expanded detail requests reuse the cached list of all products
 * with details to find related products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Component.Queries;
using Bratalor.Chargify.Domain.ProductFamily;
using Bratalor.Chargify.Domain.ProductFamily.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries
{
    public class PhysicalProductQueryHandler : IPhysicalProductQueryHandler
    {
        /// <summary>
        /// Shared cache holding per-product expanded details and the full product-with-details
        /// list, both keyed by the normalized currency.
        /// </summary>
        private readonly ICache cache;

        /// <summary>
        /// Used three ways: a single component by handle, the paged component list of a family, and
        /// the paged price points of one component.
        /// </summary>
        private readonly IComponentWebClient componentWebClient;

        /// <summary>
        /// Each public details handler runs this before the currency reaches a cache key or a
        /// comparison with "USD".
        /// </summary>
        private readonly CurrencyValidator currencyValidator;

        private readonly IPhysicalProductCategoriesQueryHandler physicalProductCategoriesQueryHandler;

        private readonly IPhysicalProductReader physicalProductReader;

        private readonly IProductFamilyWebClient productFamilyWebClient;

        public PhysicalProductQueryHandler(IPhysicalProductReader physicalProductReader, IComponentWebClient componentWebClient, IProductFamilyWebClient productFamilyWebClient, ICache cache, CurrencyValidator currencyValidator, IPhysicalProductCategoriesQueryHandler physicalProductCategoriesQueryHandler)
        {
            this.physicalProductReader = physicalProductReader;
            this.componentWebClient = componentWebClient;
            this.productFamilyWebClient = productFamilyWebClient;
            this.cache = cache;
            this.currencyValidator = currencyValidator;
            this.physicalProductCategoriesQueryHandler = physicalProductCategoriesQueryHandler;
        }

        /// <summary>
        /// Passes the query straight to the reader with no checks here; the expanded details
        /// handler also comes through this method.
        /// </summary>
        public async Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await physicalProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // A paged request returns exactly one reader page, with the reader's continuation
            // token kept.
            if (query.Paged)
            {
                return await physicalProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // GetAllAsync sets Paged and PageParameters on this same query object while it walks
            // every page, so the caller's query is changed.
            IEnumerable<PhysicalProductModel> response = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<PhysicalProductModel>
            {
                ContinuationToken = default,
                Items = response ?? new List<PhysicalProductModel>()
            };
        }

        public async Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // The normalized value is written back so that the pricing step and the related
            // product lookup use the same currency string.
            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            // The component is looked up by a handle equal to the product id; a null result gives
            // a null Component and skips currency pricing.
            ComponentModel? component = await componentWebClient.HandleAsync(new ComponentGetByHandleQuery { Handle = query.Id }, cancellationToken).ConfigureAwait(false);

            PhysicalProductModel physicalProduct = await HandleAsync(new PhysicalProductGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);

            PhysicalProductWithDetailsModel physicalProductWithDetails = new PhysicalProductWithDetailsModel
            {
                Component = GetComponentSummary(component),
                PhysicalProduct = physicalProduct
            };

            // Must follow GetComponentSummary, which supplies the Handle and PricePointId this
            // step needs; for a non-USD currency it replaces the USD price or throws
            // ObjectNotFoundException.
            await SetCurrencyPriceIfNeededAsync(physicalProductWithDetails.Component, query.Currency).ConfigureAwait(false);

            // Categories and related products are added last, and related products are priced in
            // the same currency.
            return await AddExpandedDetailsAsync(physicalProductWithDetails, query.Currency).ConfigureAwait(false);
        }

        public async Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // The id is checked before it goes into the cache key.
            query.Id.Validate(nameof(query.Id));
            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            // For Id "p1" and currency "EUR" the key is
            // "physicalproducts.p1.withexpandeddetails?currency=EUR". On a miss the factory runs
            // the uncached handler with the already normalized currency, and no expiry argument is
            // passed here.
            return await cache.GetOrAddAsync($"physicalproducts.{query.Id}.withexpandeddetails?currency={query.Currency}", () => HandleAsync(new PhysicalProductGetByIdWithExpandedDetailsQuery { Id = query.Id, Currency = query.Currency }, cancellationToken)).ConfigureAwait(false);
        }

        private async Task<PhysicalProductWithExpandedDetailsModel?> AddExpandedDetailsAsync(PhysicalProductWithDetailsModel? physicalProductWithDetails, string currency)
        {
            // A null input gives a null result, not an empty model.
            if (physicalProductWithDetails is null)
            {
                return default;
            }

            PhysicalProductWithExpandedDetailsModel model = new PhysicalProductWithExpandedDetailsModel
            {
                Component = physicalProductWithDetails.Component,
                PhysicalProduct = physicalProductWithDetails.PhysicalProduct
            };

            // Each of the two helpers returns null rather than an empty list when the product
            // lists no ids.
            model.Categories = await GetCategoriesAsync(model.PhysicalProduct!.CategoryIds).ConfigureAwait(false);
            model.RelatedProducts = await GetRelatedProducts(model.PhysicalProduct.RelatedPhysicalProductIds, currency).ConfigureAwait(false);

            return model;
        }

        private async Task<IEnumerable<PhysicalProductWithDetailsModel>?> GetRelatedProducts(IEnumerable<string>? relatedPhysicalProductIds, string currency)
        {
            // Returns null when there are no related ids, so the full product list is not loaded.
            if (relatedPhysicalProductIds == null || !relatedPhysicalProductIds.Any())
            {
                return null;
            }

            // Goes through the cached all-products list for this currency with Archived set to
            // false, so archived products are never returned as related, and a cache miss loads
            // and prices every product.
            IEnumerable<PhysicalProductWithDetailsModel>? allPhysicalProducts = await HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery { Currency = currency, Archived = false }).ConfigureAwait(false);
            if (allPhysicalProducts is null || !allPhysicalProducts.Any())
            {
                return null;
            }

            // Order follows the cached list, not the id list, and ids with no match are dropped:
            // ids ["b","a"] against products [a,b,c] give [a,b].
            return allPhysicalProducts?.Where(p => relatedPhysicalProductIds.Contains(p.PhysicalProduct.Id)).ToList();
        }

        private async Task<IEnumerable<PhysicalProductCategoryModel>?> GetCategoriesAsync(IEnumerable<string>? categoryIds)
        {
            if (categoryIds == null || !categoryIds.Any())
            {
                return null;
            }

            // Categories come from the categories handler's cached query, which is then filtered
            // in memory by id.
            Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models.PhysicalProductCategoriesModel? physicalProductDetailsModel = await physicalProductCategoriesQueryHandler.HandleAsync(new Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries.PhysicalProductCategoriesGetFromCacheQuery()).ConfigureAwait(false);
            if (physicalProductDetailsModel.Categories is null || !physicalProductDetailsModel.Categories.Any())
            {
                return null;
            }

            // As with related products, the order follows the category list, and unknown ids are
            // dropped.
            return physicalProductDetailsModel.Categories?.Where(c => categoryIds.Contains(c.Id)).ToList();
        }

        public async Task<PagedResult<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // Normalized first, because the USD check below compares the exact string.
            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            if (query.Paged)
            {
                // A new reader query carries over the filters and page parameters, so the reader
                // returns a single page.
                PagedResult<PhysicalProductModel> physicalProducts = await physicalProductReader.HandleAsync(new PhysicalProductGetAllQuery { InternalOnly = query.InternalOnly, Archived = query.Archived, Paged = query.Paged, PageParameters = query.PageParameters }, cancellationToken).ConfigureAwait(false);

                // An empty page returns an empty list with no continuation token.
                if (physicalProducts.Items is null || !physicalProducts.Items.Any())
                {
                    return new PagedResult<PhysicalProductWithDetailsModel>
                    {
                        ContinuationToken = default,
                        Items = new List<PhysicalProductWithDetailsModel>()
                    };
                }

                // The whole component family is loaded for every page request and then matched in
                // memory.
                IEnumerable<ComponentModel> allComponents = await GetAllChargifyComponentsAsync(cancellationToken).ConfigureAwait(false);

                // Products without a component whose Handle equals their Id get a null Component
                // and no price.
                List<PhysicalProductWithDetailsModel>? physicalProductsWithDetails = physicalProducts.Items
                    ?.Select(physicalProduct => new PhysicalProductWithDetailsModel
                    {
                        PhysicalProduct = physicalProduct,
                        Component = GetComponentSummary(allComponents.FirstOrDefault(c => c.Handle == physicalProduct.Id))
                    })
                    .ToList();

                // USD prices are already set by GetComponentSummary; any other currency costs one
                // price point walk per component, run one after another.
                if (query.Currency != "USD" && physicalProductsWithDetails != null && physicalProductsWithDetails.Any())
                {
                    foreach (PhysicalProductWithDetailsModel physicalProductsWithDetail in physicalProductsWithDetails)
                    {
                        await SetCurrencyPriceIfNeededAsync(physicalProductsWithDetail.Component, query.Currency).ConfigureAwait(false);
                    }
                }

                return new PagedResult<PhysicalProductWithDetailsModel>
                {
                    ContinuationToken = physicalProducts.ContinuationToken,
                    Items = physicalProductsWithDetails
                };
            }

            // The non-paged path returns every product, with no continuation token.
            IEnumerable<PhysicalProductWithDetailsModel>? allPhysicalProductsWithDetails = await GetAllWithDetailsAsync(query, cancellationToken).ConfigureAwait(false);
            return new PagedResult<PhysicalProductWithDetailsModel>
            {
                ContinuationToken = default,
                Items = allPhysicalProductsWithDetails
            };
        }

        private async Task<IEnumerable<PhysicalProductWithDetailsModel>> GetAllWithDetailsAsync(PhysicalProductGetAllWithDetailsQuery query, CancellationToken cancellationToken)
        {
            // Only the filters are copied, and GetAllAsync adds the paging itself.
            IEnumerable<PhysicalProductModel> allPhysicalProducts = await GetAllAsync(new PhysicalProductGetAllQuery { InternalOnly = query.InternalOnly, Archived = query.Archived }, cancellationToken).ConfigureAwait(false);

            // An empty result stops here, before any component call.
            if (allPhysicalProducts is null || !allPhysicalProducts.Any())
            {
                return new List<PhysicalProductWithDetailsModel>();
            }

            // Components are loaded only when at least one product exists.
            IEnumerable<ComponentModel> allComponents = await GetAllChargifyComponentsAsync(cancellationToken).ConfigureAwait(false);

            // Same handle-to-id matching as the paged path, where a missing component gives a null
            // Component.
            List<PhysicalProductWithDetailsModel>? physicalProductsWithDetails = allPhysicalProducts
                .Select(physicalProduct => new PhysicalProductWithDetailsModel
                {
                    PhysicalProduct = physicalProduct,
                    Component = GetComponentSummary(allComponents.FirstOrDefault(c => c.Handle == physicalProduct.Id))
                })
                .ToList();

            // Pricing fails as a whole if any component lacks the requested currency, because
            // SetCurrencyPriceIfNeededAsync throws.
            if (query.Currency != "USD" && physicalProductsWithDetails != null && physicalProductsWithDetails.Any())
            {
                foreach (PhysicalProductWithDetailsModel physicalProductsWithDetail in physicalProductsWithDetails)
                {
                    await SetCurrencyPriceIfNeededAsync(physicalProductsWithDetail.Component, query.Currency).ConfigureAwait(false);
                }
            }

            return physicalProductsWithDetails;
        }

        /// <summary>
        /// The cache key depends only on the currency, so one cached list serves every filter
        /// combination, and the filters are applied after reading.
        /// </summary>
        public async Task<IEnumerable<PhysicalProductWithDetailsModel>?> HandleAsync(PhysicalProductGetAllWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);
            // The factory query sets only Currency, so InternalOnly and Archived stay unset in the
            // reader query; the entry gets an absolute expiry 100 years ahead.
            IEnumerable<PhysicalProductWithDetailsModel>? model = await cache.GetOrAddAsync($"physicalproducts.withdetails?currency={query.Currency}", () => GetAllWithDetailsAsync(new PhysicalProductGetAllWithDetailsQuery { Currency = query.Currency }, cancellationToken), DateTime.UtcNow.AddYears(100)).ConfigureAwait(false);

            // Returns an empty list, not null, when nothing is cached or found.
            if (model == default || !model.Any())
            {
                return new List<PhysicalProductWithDetailsModel>();
            }

            // Filters copy the cached list rather than changing it: Archived false keeps only
            // products whose Archived is false.
            if (query.Archived.HasValue)
            {
                model = model.Where(p => p.PhysicalProduct.Archived == query.Archived).ToList();
            }

            if (query.InternalOnly.HasValue)
            {
                // Applied after the Archived filter, so both conditions must hold.
                model = model.Where(p => p.PhysicalProduct.InternalOnly == query.InternalOnly.Value).ToList();
            }

            if (!string.IsNullOrEmpty(query.SoftwareProductId))
            {
                // Products with a null RelatedSoftwareProductIds are excluded, because the
                // null-conditional gives null, which is not equal to true.
                model = model.Where(p => p.PhysicalProduct.RelatedSoftwareProductIds?.Contains(query.SoftwareProductId) == true).ToList();
            }

            return model;
        }

        /// <summary>
        /// Returns every component of the family, and when OnlyUnmapped is set, drops those whose
        /// Handle matches any product id.
        /// </summary>
        public async Task<IEnumerable<ComponentModel>?> HandleAsync(PhysicalProductGetAllCharifyComponentsQuery query, CancellationToken cancellationToken = default)
        {
            IEnumerable<ComponentModel> chargifyComponents = await GetAllChargifyComponentsAsync(cancellationToken).ConfigureAwait(false);

            // The product list is loaded only when it can narrow a non-empty component list.
            if (query.OnlyUnmapped && chargifyComponents is not null && chargifyComponents.Any())
            {
                // An unfiltered query, so all products count as mapping targets.
                IEnumerable<PhysicalProductModel> allPhysicalProducts = await GetAllAsync(new PhysicalProductGetAllQuery(), cancellationToken).ConfigureAwait(false);

                if (allPhysicalProducts is not null && allPhysicalProducts.Any())
                {
                    // A set makes each handle check a constant-time lookup: products "a" and "b"
                    // remove the components with handles "a" and "b".
                    HashSet<string> physicalProductIds = new HashSet<string>(allPhysicalProducts.Select(c => c.Id));
                    chargifyComponents = chargifyComponents.Where(cc => !physicalProductIds.Contains(cc.Handle)).ToList();
                }
            }

            return chargifyComponents;
        }

        /// <summary>
        /// A missing component gives a null summary; otherwise the price comes from the default
        /// price point.
        /// </summary>
        private static PhysicalProductComponentModel? GetComponentSummary(ComponentModel? component)
        {
            if (component is null)
            {
                return default;
            }

            // This price is the default price point's unit price, which callers treat as USD and
            // may replace later.
            return new PhysicalProductComponentModel
            {
                Id = component.Id,
                Name = component.Name,
                Description = component.Description,
                Handle = component.Handle,
                PricePointId = component.DefaultPricePointId,
                Price = GetPhysicalProductPrice(component.DefaultPricePointId, component.Prices)
            };
        }

        /// <summary>
        /// Returns null when there are no prices, no default price point id, or no price with that
        /// id.
        /// </summary>
        private static decimal? GetPhysicalProductPrice(long? defaultPricePointId, IEnumerable<ComponentPriceModel>? prices)
        {
            if (prices == null || !prices.Any())
            {
                return default;
            }

            if (!defaultPricePointId.HasValue)
            {
                return default;
            }

            // SingleOrDefault throws InvalidOperationException if two prices share the default
            // price point id.
            ComponentPriceModel? price = prices.SingleOrDefault(p => p.PricePointId == defaultPricePointId.Value);

            if (price is null)
            {
                return default;
            }

            return price.UnitPrice;
        }

        private async Task<IEnumerable<PhysicalProductModel>> GetAllAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken)
        {
            // This changes the query that was passed in, so its paging fields are overwritten on
            // every call.
            query.Paged = true;

            List<PhysicalProductModel> physicalProductsList = new List<PhysicalProductModel>();
            string? continuationToken = default;

            do
            {
                // The first request has a null token; each later one sends the token from the
                // previous page, with up to 1000 items per page.
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                PagedResult<PhysicalProductModel> physicalProductsResponse = await physicalProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (physicalProductsResponse.Items is not null && physicalProductsResponse.Items.Any())
                {
                    physicalProductsList.AddRange(physicalProductsResponse.Items);
                }

                // Only a null token ends the loop, so an empty page that still has a token keeps
                // paging.
                if (physicalProductsResponse.ContinuationToken is null)
                {
                    break;
                }
                else
                {
                    continuationToken = physicalProductsResponse.ContinuationToken;
                }
            }
            while (true);

            return physicalProductsList;
        }

        private async Task<IEnumerable<ComponentModel>> GetAllChargifyComponentsAsync(CancellationToken cancellationToken)
        {
            // The family is resolved on every call by its fixed handle, and its Id scopes the
            // component listing.
            Bratalor.Chargify.Domain.ProductFamily.Models.ProductFamilyModel productFamily = await productFamilyWebClient.HandleAsync(new ProductFamilyGetByHandleQuery { Handle = "fam_pro_compass" }, cancellationToken).ConfigureAwait(false);

            // Archived components are included, so products linked to them still find a match.
            var query = new ComponentGetAllQuery { ComponentFamilyId = productFamily.Id, IncludeArchived = true };

            List<ComponentModel> componentModelsList = new List<ComponentModel>();
            string? continuationToken = default;

            do
            {
                // Components are paged 100 at a time with the same token loop as GetAllAsync.
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 };
                PagedResult<ComponentModel> componentsResponse = await componentWebClient.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (componentsResponse.Items is not null && componentsResponse.Items.Any())
                {
                    componentModelsList.AddRange(componentsResponse.Items);
                }

                if (componentsResponse.ContinuationToken is null)
                {
                    break;
                }
                else
                {
                    continuationToken = componentsResponse.ContinuationToken;
                }
            }
            while (true);

            return componentModelsList;
        }

        /// <summary>
        /// Collects every price point of one component, including currency prices, by following
        /// continuation tokens until none is returned.
        /// </summary>
        private async Task<IEnumerable<ComponentPricePointModel>> GetAllPricePointsWithCurrencyPricesAsync(string componentHandle)
        {
            string? continuationToken = default;

            List<ComponentPricePointModel> componentPricePointModelsList = new List<ComponentPricePointModel>();

            do
            {
                // No page size or cancellation token is passed, so the client's defaults apply.
                PagedResult<ComponentPricePointModel> pricePointsResponse = await componentWebClient.HandleAsync(new ComponentGetAllPricePointsQuery { Handle = componentHandle, IncludeCurrencyPrices = true, PageParameters = new PageParametersModel { ContinuationToken = continuationToken } }).ConfigureAwait(false);

                if (pricePointsResponse.Items is not null && pricePointsResponse.Items.Any())
                {
                    componentPricePointModelsList.AddRange(pricePointsResponse.Items);
                }

                if (pricePointsResponse.ContinuationToken is null)
                {
                    break;
                }
                else
                {
                    continuationToken = pricePointsResponse.ContinuationToken;
                }
            }
            while (true);

            return componentPricePointModelsList;
        }

        /// <summary>
        /// Leaves the component unchanged for a null component, an empty currency or USD, so the
        /// default unit price stays.
        /// </summary>
        private async Task SetCurrencyPriceIfNeededAsync(PhysicalProductComponentModel? component, string currency)
        {
            if (component is null || string.IsNullOrEmpty(currency) || currency == "USD")
            {
                return;
            }

            // Cleared before any check, so a component priced for another currency never keeps its
            // USD price, even when a check below throws.
            component.Price = default;

            // Both values come from GetComponentSummary, and without them the price point cannot
            // be found.
            if (component.Handle is null || !component.PricePointId.HasValue)
            {
                throw new ObjectNotFoundException("Cannot get currency price if the component is missing a handle or pricePointId");
            }

            // A full paged walk per component, so pricing n components makes at least n remote
            // listings.
            IEnumerable<ComponentPricePointModel>? pricePoints = await GetAllPricePointsWithCurrencyPricesAsync(component.Handle).ConfigureAwait(false);
            if (pricePoints is null || !pricePoints.Any())
            {
                throw new ObjectNotFoundException("Cannot get currency price if the component does not have any price points");
            }

            // Matches the component's default price point id, and SingleOrDefault throws if the id
            // appears twice.
            ComponentPricePointModel? pricePoint = pricePoints.SingleOrDefault(p => p.Id == component.PricePointId.Value);
            if (pricePoint is null)
            {
                throw new ObjectNotFoundException($"Cannot get currency price if the component price point id({component.PricePointId.Value}) does not exist.");
            }

            // Exact string comparison, so this depends on the currency having been normalized by
            // the public handlers.
            ComponentPricePointCurrencyPriceModel? currencyPrice = pricePoint.CurrencyPrices.SingleOrDefault(p => p.Currency == currency);
            if (currencyPrice is null)
            {
                throw new ObjectNotFoundException($"Cannot get currency price if the component price point id({component.PricePointId.Value}) does not have a currency price for {currency}.");
            }

            // The price is rounded per currency before it replaces the cleared value.
            component.Price = Currency.Validators.CurrencyRounder.Round(currencyPrice.Price, currency);
        }
    }
}
