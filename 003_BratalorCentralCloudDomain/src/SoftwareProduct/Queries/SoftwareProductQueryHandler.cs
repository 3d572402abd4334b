/*
 * Builds software product descriptions for a fixed set of product ids. Each one combines
 * hard-coded per-id settings, such as name, agreement, referral flags and age or gender
 * requirements, with prices read from component and product web clients in a requested currency.
 * Every public HandleAsync validates its query and, where it uses a currency, normalizes it. It
 * then either builds the result directly or goes through the shared cache, whose factory calls the
 * uncached handler. Pricing follows two paths. For "USD" the price comes straight from the
 * component or price point. Any other currency pages through every price point of the component or
 * product and picks the matching currency price. Library queries dispatch on the id to one of five
 * distributor or product query handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Component.Queries;
using Bratalor.Chargify.Domain.Product;
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.Product.Queries;
using Bratalor.Chargify.Domain.ProductFamily;
using Bratalor.Chargify.Domain.ProductFamily.Models;
using Bratalor.Chargify.Domain.ProductFamily.Queries;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    /// <summary>
    /// Implements the get-by-id, get-all and get-all-libraries queries, each with an uncached and a
    /// cached variant; the cached variants share one cache and delegate to the uncached ones on a
    /// miss.
    /// </summary>
    public class SoftwareProductQueryHandler:ISoftwareProductQueryHandler
    {
        /// <summary>
        /// Used only by the FromCache handlers. Entries are keyed by product id, plus the
        /// normalized currency for product models; libraries are keyed by id alone.
        /// </summary>
        private readonly ICache cache;
        private readonly IComponentWebClient componentWebClient;
        /// <summary>
        /// Normalizes and validates the incoming currency. The normalized value is written back
        /// onto the query, and the "USD" comparisons in the pricing helpers compare against that
        /// value.
        /// </summary>
        private readonly CurrencyValidator currencyValidator;
        private readonly IProductWebClient productWebClient;
        private readonly IProductFamilyWebClient productFamilyWebClient;
        /// <summary>
        /// Turns a relative resource path into the product image URL.
        /// </summary>
        private readonly IResourceReader resourceReader;
        private readonly IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler;
        private readonly IChargifyCompass2ProductQueryHandler chargifyCompass2ProductQueryHandler;
        private readonly IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler;
        private readonly IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler;
        private readonly IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler;
        /// <summary>
        /// The complete set of product ids this handler accepts. Get-by-id and libraries queries
        /// reject any other id, and the get-all queries enumerate exactly these entries.
        /// </summary>
        private readonly HashSet<string> softwareProductIds;

        public SoftwareProductQueryHandler(IComponentWebClient componentWebClient,
            IProductWebClient productWebClient,
            IProductFamilyWebClient productFamilyWebClient,
            ICache cache,
            CurrencyValidator currencyValidator,
            IResourceReader resourceReader,
            IChargifyBalanceProductQueryHandler chargifyBalanceProductQueryHandler,
            IChargifyCompass2ProductQueryHandler chargifyCompass2ProductQueryHandler,
            IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler,
            IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler,
            IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler)
        {
            this.componentWebClient = componentWebClient;
            this.productWebClient = productWebClient;
            this.productFamilyWebClient = productFamilyWebClient;
            this.cache = cache;
            this.currencyValidator = currencyValidator;
            this.resourceReader = resourceReader;
            this.chargifyBalanceProductQueryHandler = chargifyBalanceProductQueryHandler;
            this.chargifyCompass2ProductQueryHandler = chargifyCompass2ProductQueryHandler;
            this.chargifyCompass5ProductQueryHandler = chargifyCompass5ProductQueryHandler;
            this.chargifyInsightsDistributorQueryHandler = chargifyInsightsDistributorQueryHandler;
            this.chargifyLucidDistributorQueryHandler = chargifyLucidDistributorQueryHandler;
            // Every id here must have a case in GetName, which throws otherwise. Setup and
            // subscription build their lookup handles from the id itself, so a new id also needs
            // matching components and products on the billing side.
            this.softwareProductIds = new HashSet<string>() { "compass5", "compass2", "balance", "insights", "evox", "elite", "select", "elite_evox", "select_evox", "link_business", "link_personal" };
        }

        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The id is validated before the currency, so a missing id fails without any currency
            // lookup.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            query.Currency = await this.currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);
            // The membership check runs before any remote call, so an unknown id costs only the
            // currency validation.
            if(!this.softwareProductIds.Contains(query.Id))
            {
                throw new ObjectNotFoundException($"Software Product {query.Id} not found.");
            }

            // The awaited getters in this initializer run one after another in the order written:
            // setup, subscription, hand cradle, then addons. An exception from any of them, such
            // as a missing price point, aborts the whole model.
            var model = new SoftwareProductModel
            {
                Id = query.Id,
                SystemId = SoftwareProductSystemIdMapper.GetSystemId(query.Id),
                Name = GetName(query.Id),
                Currency = query.Currency,
                ImageUrl = this.resourceReader.GetUrl($"softwareproducts/{query.Id}.png"),
                LibraryRequired = GetLibraryRequired(query.Id),
                MedicalCredentialsRequired = GetMedicalCredentialsRequired(query.Id),
                FreeTierWhenCanceled = GetFreeTierWhenCanceled(query.Id),
                Setup = await GetSetupAsync(query.Id, query.Currency).ConfigureAwait(false),
                Subscription = await GetSubscriptionAsync(query.Id, query.Currency).ConfigureAwait(false),
                HandCradle = await GetHandCradleAsync(query.Id, query.Currency).ConfigureAwait(false),
                AgreementId = GetAgreementId(query.Id),
                Addons = await GetAddons(query.Id, query.Currency).ConfigureAwait(false),
                DateOfBirthRequired = GetDateOfBirthRequired(query.Id),
                GenderRequired = GetGenderRequired(query.Id),
                MinimumAge = GetMinimumAge(query.Id)
            };
            // This is assigned after the initializer because it needs model.SystemId, which the
            // mapper computes from the id inside the initializer.
            model.HasReferralProgram = GetHasReferralProgram(model.SystemId, query.Id);
            model.UseReferralCode = GetUserReferralCode(query.Id);

            return model;
        }

        /// <summary>
        /// Returns true only for "link_business"; every other id, link_personal included, gets
        /// false.
        /// </summary>
        private bool GetUserReferralCode(string softwareProgramId)
        {
            if(softwareProgramId == "link_business")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides first on the mapped system id and only then on the product id. For "compass" and
        /// "pro" every product qualifies. For "lucid" only link_business does: a lucid system id
        /// with link_personal reaches the break and falls through to false, as does any unlisted
        /// system id.
        /// </summary>
        private bool GetHasReferralProgram(string systemId, string softwareProgramId)
        {
            switch(systemId)
            {
                case "compass":
                    return true;

                case "lucid":
                    if(softwareProgramId == "link_business")
                    {
                        return true;
                    }
                    break;

                case "pro":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 18 only for insights. Null means no minimum age applies.
        /// </summary>
        private int? GetMinimumAge(string id)
        {
            if(id == "insights")
            {
                return 18;
            }

            return null;
        }

        private bool GetGenderRequired(string id)
        {
            return id == "insights";
        }

        private bool GetDateOfBirthRequired(string id)
        {
            return id == "insights";
        }

        /// <summary>
        /// Only insights has addons. Every other id gets null rather than an empty list, and
        /// insights can also return null when none of its components match.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductAddonModel>> GetAddons(string id, string currency)
        {
            if(id == "insights")
            {
                return await GetAddonsForInsightsAsync(currency).ConfigureAwait(false);
            }
            return null;
        }

        /// <summary>
        /// Lists the insights components, keeps those whose handle-derived id appears in addonIds,
        /// and turns each into an addon with a price in the requested currency.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductAddonModel>> GetAddonsForInsightsAsync(string currency)
        {
            // myadvancedfood is the only listed addon missing from professionalAddonIds, so it is
            // the only one marked non-professional.
            var addonIds = new List<string>(new string[] { "myadvancedfood", "advancedfoodpro", "appointment", "associates", "clientengagement", "compasspro", "methylationpro" });
            var professionalAddonIds = new List<string>(new string[] { "advancedfoodpro", "appointment", "associates", "clientengagement", "compasspro", "methylationpro" });
            var allComponents = await GetAllComponentsForInsightsAsync().ConfigureAwait(false);
            // Each component's id is the last underscore segment of its handle. For example, a
            // handle such as "com_insights_compasspro" yields "compasspro", which is kept.
            // Components whose derived id is not in addonIds are dropped.
            allComponents = allComponents.Where(c => addonIds.Contains(ConvertHandleToId(c.Handle))).ToList();
            // When no component matches, the result is null, not an empty list.
            if(!allComponents.Any())
            {
                return null;
            }
            var addons = new List<SoftwareProductAddonModel>();
            // Archived components are included, because the component listing asks for them, and
            // carry their Archived flag. Prices are fetched one component at a time, and in a
            // non-USD currency each fetch pages through that component's price points.
            foreach(var component in allComponents)
            {
                var softwareProductAddon = new SoftwareProductAddonModel
                {
                    Id = ConvertHandleToId(component.Handle),
                    ChargifyComponentId = component.Id,
                    Name = component.Name,
                    Description = component.Description,
                    IsReoccurring = true,
                    Archived = component.Archived
                };

                // IsProfessional and the other derived values below are keyed by the
                // handle-derived id, not by the component's numeric id.
                softwareProductAddon.IsProfessional = professionalAddonIds.Contains(softwareProductAddon.Id);
                softwareProductAddon.PrerequisiteIds = GetInsightsAddonPrerequisiteIds(softwareProductAddon.Id);
                softwareProductAddon.Price = await GetComponentCurrencyPriceAsync(component, currency).ConfigureAwait(false);
                softwareProductAddon.LibraryRequired = GetLibraryRequiredForInsightsAddon(softwareProductAddon.Id);
                addons.Add(softwareProductAddon);
            }

            return addons;
        }

        /// <summary>
        /// Keeps requesting pages, passing back the continuation token, until the token comes back
        /// null. A page with null or empty Items is skipped, but its token is still followed.
        /// </summary>
        private async Task<IEnumerable<ComponentPricePointModel>> GetAllComponentPricePointsAsync(long componentId, bool includeCurrencyPrices = true)
        {
            var pricePoints = new List<ComponentPricePointModel>();
            string? continuationToken = null;
            do
            {
                var paged = await componentWebClient.HandleAsync(new ComponentGetAllPricePointsQuery
                {
                    IncludeCurrencyPrices = includeCurrencyPrices,
                    Id = componentId,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if(paged.Items != null && paged.Items.Any())
                {
                    pricePoints.AddRange(paged.Items);
                }
                continuationToken = paged.ContinuationToken;
            } while(continuationToken != null);
            return pricePoints;
        }

        /// <summary>
        /// For an empty currency or "USD", returns the component's UnitPrice, or 0 when it is null,
        /// with no remote call. Otherwise it finds the component's default price point among all of
        /// its price points and returns that point's price for the currency. Either lookup failing
        /// throws ObjectNotFoundException. SingleOrDefault also throws if more than one entry
        /// matches.
        /// </summary>
        private async Task<decimal> GetComponentCurrencyPriceAsync(ComponentModel component, string currency)
        {
            if(string.IsNullOrEmpty(currency) || currency == "USD")
            {
                return component.UnitPrice.GetValueOrDefault();
            }
            var pricePoints = await GetAllComponentPricePointsAsync(component.Id).ConfigureAwait(false);
            var pricePoint = pricePoints?.SingleOrDefault(p => p.Id == component.DefaultPricePointId);
            if(pricePoint == null)
            {
                throw new ObjectNotFoundException($"Price Point with currency prices not found for Chargify component {component.Id}:{component.Handle} price point");
            }

            var thePrice = pricePoint.CurrencyPrices?.SingleOrDefault(c => c.Currency == currency);
            if(thePrice == null)
            {
                throw new ObjectNotFoundException($"Currency Price prices not found for Chargify component {component.Id}:{component.Handle} for currency {currency}");
            }

            return thePrice.Price;
        }

        /// <summary>
        /// Most professional addons require compasspro. associates requires both compasspro and
        /// appointment. compasspro itself and myadvancedfood fall to the default and get null,
        /// meaning no prerequisites.
        /// </summary>
        private IEnumerable<string> GetInsightsAddonPrerequisiteIds(string id)
        {
            switch(id)
            {
                case "advancedfoodpro":
                    return new List<string>(new string[] { "compasspro" });
                case "methylationpro":
                    return new List<string>(new string[] { "compasspro" });
                case "appointment":
                    return new List<string>(new string[] { "compasspro" });
                case "clientengagement":
                    return new List<string>(new string[] { "compasspro" });
                case "associates":
                    return new List<string>(new string[] { "compasspro", "appointment" });
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the segment after the last underscore. A handle with no underscore splits into one
        /// element and is returned whole; a null or empty handle gives null.
        /// </summary>
        private string? ConvertHandleToId(string handle)
        {
            if(string.IsNullOrEmpty(handle))
            {
                return null;
            }

            var nodes = handle.Split('_');
            if(!nodes.Any())
            {
                return null;
            }

            return nodes[nodes.Length - 1];
        }

        private async Task<IEnumerable<ComponentModel>> GetAllComponentsForInsightsAsync()
        {
            // The insights product family is looked up by its handle. Its Id then selects which
            // components are listed.
            var proCompassProductFamily = await this.productFamilyWebClient.HandleAsync(new ProductFamilyGetByHandleQuery { Handle = "fam_insights" }).ConfigureAwait(false);
            var componentModels = new List<ComponentModel>();
            string? continuationToken = null;
            // Lists every component of that family, archived ones included, by following
            // continuation tokens until none is returned.
            do
            {
                var paged = await componentWebClient.HandleAsync(new Bratalor.Chargify.Domain.Component.Queries.ComponentGetAllQuery
                {
                    IncludeArchived = true,
                    ComponentFamilyId = proCompassProductFamily.Id,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if(paged.Items != null && paged.Items.Any())
                {
                    componentModels.AddRange(paged.Items);
                }
                continuationToken = paged.ContinuationToken;
            } while(continuationToken != null);

            return componentModels;
        }

        /// <summary>
        /// insights maps to its own agreement and both link products share "link"; every other id,
        /// including the compass, balance and evox variants, falls to "pro".
        /// </summary>
        private string GetAgreementId(string id)
        {
            switch(id)
            {
                case "insights":
                    return "insights";
                
                case "link_business":
                    return "link";
                
                case "link_personal":
                    return "link";

                default:
                    return "pro";
            }
        }

        /// <summary>
        /// The cache key is built after normalization. Requests that normalize to the same currency
        /// therefore share an entry; for example, id "balance" with "EUR" gives
        /// "softwareproducts.balance?currency=EUR". On a miss the factory runs the uncached
        /// handler, which validates id and currency again, and the captured cancellation token is
        /// passed to it.
        /// </summary>
        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            query.Currency = await this.currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);
            return await this.cache.GetOrAddAsync($"softwareproducts.{query.Id}?currency={query.Currency}", () => HandleAsync(new SoftwareProductGetByIdQuery { Id = query.Id, Currency = query.Currency }, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds every product sequentially without caching. An exception for any single id fails
        /// the whole call.
        /// </summary>
        public async Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            query.Currency = await this.currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);
            var softwareProductModels = new List<SoftwareProductModel>();
            foreach(var id in this.softwareProductIds)
            {
                var model = await HandleAsync(new SoftwareProductGetByIdQuery { Id = id, Currency = query.Currency }, cancellationToken).ConfigureAwait(false);
                softwareProductModels.Add(model);
            }
            // HashSet enumeration order is unspecified, so the list is sorted by display name to
            // give a stable order.
            softwareProductModels = softwareProductModels.OrderBy(s => s.Name).ToList();

            return softwareProductModels;
        }

        /// <summary>
        /// Each product is cached under its own id and currency key; the combined list itself is
        /// not cached. A partly warm cache therefore rebuilds only the missing products.
        /// </summary>
        public async Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            query.Currency = await this.currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);
            var softwareProductModels = new List<SoftwareProductModel>();
            foreach(var id in this.softwareProductIds)
            {
                var model = await HandleAsync(new SoftwareProductGetByIdFromCacheQuery { Id = id, Currency = query.Currency }, cancellationToken).ConfigureAwait(false);
                softwareProductModels.Add(model);
            }
            softwareProductModels = softwareProductModels.OrderBy(s => s.Name).ToList();

            return softwareProductModels;
        }

        /// <summary>
        /// Takes no currency. Ids without a library source, namely evox, elite, select, elite_evox
        /// and select_evox, pass the membership check and get an empty list.
        /// </summary>
        public async Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            if(!this.softwareProductIds.Contains(query.Id))
            {
                throw new ObjectNotFoundException($"Software Product {query.Id} not found.");
            }

            if(query.Id == "compass2")
            {
                return await GetAllCompass2LibrariesAsync().ConfigureAwait(false);
            }

            if(query.Id == "compass5")
            {
                return await GetAllCompass5LibrariesAsync().ConfigureAwait(false);
            }

            if(query.Id == "balance")
            {
                return await GetAllBalanceLibrariesAsync().ConfigureAwait(false);
            }

            if(query.Id == "insights")
            {
                return await GetAllInsightsLibrariesAsync().ConfigureAwait(false);
            }

            // Both link products share the lucid distributor list.
            if(query.Id == "link_business" || query.Id == "link_personal")
            {
                return await GetAllLucidLibrariesAsync().ConfigureAwait(false);
            }
            
            return new List<SoftwareProductLibraryModel>();
        }

        /// <summary>
        /// Requests all non-archived insights distributors in one unpaged call. A null Items
        /// collection becomes an empty list, and MedicalCredentialsRequired is always false.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductLibraryModel>> GetAllInsightsLibrariesAsync()
        {
            var existingLibraries = await this.chargifyInsightsDistributorQueryHandler.HandleAsync(new ChargifyInsightsDistributorGetAllQuery
            {
                Paged = false,
                Archived = false
            }).ConfigureAwait(false);

            var libraries = existingLibraries.Items?.Select(p => new SoftwareProductLibraryModel
            {
                Name = p.Name,
                MedicalCredentialsRequired = false
            }).ToList() ?? new List<SoftwareProductLibraryModel>();

            return libraries;
        }

        /// <summary>
        /// Same mapping as insights, but from the lucid distributor handler: names only, with
        /// MedicalCredentialsRequired always false.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductLibraryModel>> GetAllLucidLibrariesAsync()
        {
            var existingLibraries = await this.chargifyLucidDistributorQueryHandler.HandleAsync(new ChargifyLucidDistributorGetAllQuery
            {
                Paged = false,
                Archived = false
            }).ConfigureAwait(false);

            var libraries = existingLibraries.Items?.Select(p => new SoftwareProductLibraryModel
            {
                Name = p.Name,
                MedicalCredentialsRequired = false
            }).ToList() ?? new List<SoftwareProductLibraryModel>();

            return libraries;
        }

        /// <summary>
        /// The only library source that carries extra flags. Professional maps to
        /// MedicalCredentialsRequired, and OnlyShowWithPromotion is passed through.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductLibraryModel>> GetAllBalanceLibrariesAsync()
        {
            var existingLibraries = await this.chargifyBalanceProductQueryHandler.HandleAsync(new ChargifyBalanceProductGetAllQuery
            {
                Paged = false,
                Archived = false
            }).ConfigureAwait(false);

            var libraries = existingLibraries.Items?.Select(p => new SoftwareProductLibraryModel
            {
                Name = p.Name,
                MedicalCredentialsRequired = p.Professional,
                OnlyShowWithPromotion = p.OnlyShowWithPromotion
            }).ToList() ?? new List<SoftwareProductLibraryModel>();

            return libraries;
        }

        /// <summary>
        /// Lists non-archived compass5 products unpaged and maps only their names; a null Items
        /// collection yields an empty list.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductLibraryModel>> GetAllCompass5LibrariesAsync()
        {
            var existingLibraries = await this.chargifyCompass5ProductQueryHandler.HandleAsync(new ChargifyCompass5ProductGetAllQuery
            {
                Paged = false,
                Archived = false
            }).ConfigureAwait(false);

            var libraries = existingLibraries.Items?.Select(p => new SoftwareProductLibraryModel
            {
                Name = p.Name,
                MedicalCredentialsRequired = false
            }).ToList() ?? new List<SoftwareProductLibraryModel>();

            return libraries;
        }

        /// <summary>
        /// Same as compass5 but through the compass2 product handler.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductLibraryModel>> GetAllCompass2LibrariesAsync()
        {
            var existingLibraries = await this.chargifyCompass2ProductQueryHandler.HandleAsync(new ChargifyCompass2ProductGetAllQuery
            {
                Paged = false,
                Archived = false
            }).ConfigureAwait(false);

            var libraries = existingLibraries.Items?.Select(p => new SoftwareProductLibraryModel
            {
                Name = p.Name,
                MedicalCredentialsRequired = false
            }).ToList() ?? new List<SoftwareProductLibraryModel>();

            return libraries;
        }

        /// <summary>
        /// The key carries no currency because library lists are currency-independent. Each id is
        /// cached separately, and the factory runs the uncached libraries handler, which checks the
        /// id against the known set.
        /// </summary>
        public async Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await this.cache.GetOrAddAsync($"softwareproducts.libraries.{query.Id}", () => HandleAsync(new SoftwareProductGetAllLibrariesQuery { Id = query.Id }, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null for insights and both link products. Every other id prices the same hand
        /// cradle component. compass5 and compass2 use their own price point handle; all others use
        /// the default handle.
        /// </summary>
        private async Task<SoftwareProductHandCradleModel> GetHandCradleAsync(string id, string currency)
        {
            if(id == "insights"
                || id == "link_business"
                || id == "link_personal")
            {
                return null;
            }

            var model = new SoftwareProductHandCradleModel();
            var handCradleHandle = "com_hand_cradle";
            var chargifyHandCradlePricePointHandle = "pri_hand_cradle";
            var handCradleComponent = await this.componentWebClient.HandleAsync(new ComponentGetByHandleQuery { Handle = handCradleHandle }).ConfigureAwait(false);
            model.ChargifyComponentId = handCradleComponent.Id;
            if(id == "compass5" || id == "compass2")
            {
                chargifyHandCradlePricePointHandle = "pri_hand_cradle_compass";
            }
            var pricePoints = new List<ComponentPricePointModel>();
            string? continuationToken = null;
            do
            {
                var paged = await this.componentWebClient.HandleAsync(new ComponentGetAllPricePointsQuery
                {
                    IncludeCurrencyPrices = true,
                    Id = handCradleComponent.Id,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if(paged.Items != null && paged.Items.Any())
                {
                    pricePoints.AddRange(paged.Items);
                }
                continuationToken = paged.ContinuationToken;
            } while(continuationToken != null);

            // The price point is chosen by handle, not by the component's default price point id
            // as in the setup and addon pricing.
            var pricePoint = pricePoints?.SingleOrDefault(p => p.Handle == chargifyHandCradlePricePointHandle);
            if(pricePoint == null)
            {
                throw new ObjectNotFoundException($"Price Point with currency prices not found for Chargify component {handCradleComponent.Id}:{id} price point {chargifyHandCradlePricePointHandle }");
            }
            model.ChargifyPricePointId = pricePoint.Id;
            // Only the exact value "USD" takes this branch; an empty currency falls through to the
            // currency-price lookup. Single() throws unless the price point has exactly one price.
            if(currency == "USD")
            {
                model.Price = pricePoint.Prices.Single().UnitPrice;
                return model;
            }
            var thePrice = pricePoint.CurrencyPrices?.SingleOrDefault(c => c.Currency == currency);
            if(thePrice == null)
            {
                throw new ObjectNotFoundException($"Currency Price prices not found for Chargify component {handCradleComponent.Id}:{id} for currency {currency}");
            }
            model.Price = thePrice.Price;
            return model;
        }

        /// <summary>
        /// compasspro is the only insights addon that requires a library.
        /// </summary>
        private bool GetLibraryRequiredForInsightsAddon(string addonId)
        {
            if(addonId == "compasspro")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for compass5, compass2, balance and both link products, which are also the ids with
        /// a library source other than insights. insights and the evox, elite and select variants
        /// get false.
        /// </summary>
        private bool GetLibraryRequired(string id)
        {
            switch(id)
            {
                case "compass5":
                    return true;
                
                case "compass2":
                    return true;
                
                case "balance":
                    return true;

                case "link_business":
                    return true;

                case "link_personal":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The default is true, so the evox, elite, select, elite_evox and select_evox products
        /// require medical credentials while every named case does not.
        /// </summary>
        private bool GetMedicalCredentialsRequired(string id)
        {
            switch(id)
            {
                case "compass5":
                    return false;
                
                case "compass2":
                    return false;
                
                case "balance":
                    return false;
                
                case "insights":
                    return false;

                case "link_business":
                    return false;

                case "link_personal":
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Only insights keeps a free tier after cancellation.
        /// </summary>
        private bool GetFreeTierWhenCanceled(string id)
        {
            if(id == "insights")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any id without a case throws ObjectNotFoundException. Because this runs inside the
        /// get-by-id initializer, a missing name fails the whole product.
        /// </summary>
        private string GetName(string id)
        {
            switch(id)
            {
                case "compass5":
                    return "Compass 5";

                case "compass2":
                    return "Compass 2";

                case "balance":
                    return "Balance";

                case "insights":
                    return "Insights";

                case "evox":
                    return "EVOX";

                case "elite":
                    return "Elite";

                case "select":
                    return "Select";

                case "elite_evox":
                    return "Elite/EVOX";

                case "select_evox":
                    return "Select/EVOX";

                case "link_business":
                    return "Link Business";

                case "link_personal":
                    return "Link Personal";

            }
            throw new ObjectNotFoundException($"Name for Software Product {id} not found.");
        }

        /// <summary>
        /// insights has no setup charge and returns null. Other ids read the component whose handle
        /// embeds the id, for example "com_balance_software". The default price is matched from the
        /// component's own Prices list, and this check runs for every currency, so a component
        /// without it fails even in non-USD requests. Only non-USD currencies page through price
        /// points.
        /// </summary>
        private async Task<SoftwareProductSetupModel> GetSetupAsync(string id, string currency)
        {
            if(id == "insights")
            {
                return null;
            }

            var softwareHandle = $"com_{id}_software";
            var softwareComponent = await this.componentWebClient.HandleAsync(new ComponentGetByHandleQuery { Handle = softwareHandle }).ConfigureAwait(false);
            var model = new SoftwareProductSetupModel();
            model.ChargifyComponentId = softwareComponent.Id;
            var defaultPrice = softwareComponent.Prices?.SingleOrDefault(p => p.PricePointId == softwareComponent.DefaultPricePointId);
            if(defaultPrice == null)
            {
                throw new ObjectNotFoundException($"Default Price Point not found for Chargify component {softwareComponent.Id}:{id}");
            }
            if(currency == "USD")
            {
                model.Price = defaultPrice.UnitPrice;
                return model;
            }
            var pricePoints = new List<ComponentPricePointModel>();
            string? continuationToken = null;
            do
            {
                var paged = await this.componentWebClient.HandleAsync(new ComponentGetAllPricePointsQuery
                {
                    IncludeCurrencyPrices = true,
                    Id = softwareComponent.Id,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if(paged.Items != null && paged.Items.Any())
                {
                    pricePoints.AddRange(paged.Items);
                }
                continuationToken = paged.ContinuationToken;
            } while(continuationToken != null);

            // The default price point is located again, this time in the paged list, because only
            // that list carries currency prices.
            var pricePoint = pricePoints?.SingleOrDefault(p => p.Id == softwareComponent.DefaultPricePointId);
            if(pricePoint == null)
            {
                throw new ObjectNotFoundException($"Default Price Point with currency prices not found for Chargify component {softwareComponent.Id}:{id}");
            }
            var thePrice = pricePoint.CurrencyPrices?.SingleOrDefault(c => c.Currency == currency);
            if(thePrice == null)
            {
                throw new ObjectNotFoundException($"Currency Price prices not found for Chargify component {softwareComponent.Id}:{id} currency {currency}");
            }
            model.Price = thePrice.Price;
            return model;
        }

        /// <summary>
        /// Every id, insights included, needs a product whose handle is "pro_" followed by the id.
        /// All price points are paged in. Exactly one monthly point (interval 1) is required and
        /// sets the month price. A twelve-month point is optional, and without it the year fields
        /// are left unset.
        /// </summary>
        private async Task<SoftwareProductSubscriptionModel> GetSubscriptionAsync(string id, string currency)
        {
            var model = new SoftwareProductSubscriptionModel();
            var productHandle = $"pro_{id}";
            var product = await this.productWebClient.HandleAsync(new ProductGetByHandleQuery { Handle = productHandle }).ConfigureAwait(false);
            model.ChargifyProductId = product.Id;
            var pricePoints = new List<ProductPricePointModel>();
            string? continuationToken = null;
            do
            {
                var paged = await this.productWebClient.HandleAsync(new ProductGetAllPricePointsQuery
                {
                    IncludeCurrencyPrices = true,
                    Id = product.Id,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if(paged.Items != null && paged.Items.Any())
                {
                    pricePoints.AddRange(paged.Items);
                }
                continuationToken = paged.ContinuationToken;
            } while(continuationToken != null);

            // SingleOrDefault requires at most one match; two monthly price points would throw
            // rather than pick one.
            var monthPricePoint = pricePoints?.SingleOrDefault(p => p.IntervalUnit == "month" && p.Interval == 1);
            if(monthPricePoint == null)
            {
                throw new ObjectNotFoundException($"Month Price Point not found for Chargify product {product.Id}:{id}");
            }

            model.MonthChargifyPricePointId = monthPricePoint.Id;
            if(currency == "USD")
            {
                // For USD the price is converted from cents. For example, 2999 cents becomes 29.99
                // through decimal division.
                model.MonthPrice = monthPricePoint.PriceInCents / 100M;
            }
            else
            {
                // Only the currency price with role "baseline" counts, so other roles for the same
                // currency are ignored.
                var thePrice = monthPricePoint.CurrencyPrices?.SingleOrDefault(c => c.Currency == currency && c.Role == "baseline");
                if(thePrice == null)
                {
                    throw new ObjectNotFoundException($"Month Currency Price prices not found for Chargify product {product.Id}:{id} currency {currency}");
                }
                model.MonthPrice = thePrice.Price.Value;
            }

            // A yearly plan is modeled as a month interval of 12. Its absence is not an error; the
            // model is returned with only the monthly price.
            var yearPricePoint = pricePoints?.SingleOrDefault(p => p.IntervalUnit == "month" && p.Interval == 12);
            if(yearPricePoint == null)
            {
                return model;
            }
            model.YearChargifyPricePointId = yearPricePoint.Id;
            // The year price follows the same rules as the month price: cents divided by 100 for
            // USD, otherwise the baseline currency price.
            if(currency == "USD")
            {
                model.YearPrice = yearPricePoint.PriceInCents / 100M;
            }
            else
            {
                var thePrice = yearPricePoint.CurrencyPrices?.SingleOrDefault(c => c.Currency == currency && c.Role == "baseline");
                if(thePrice == null)
                {
                    throw new ObjectNotFoundException($"Year Currency Price prices not found for Chargify product {product.Id}:{id} currency {currency}");
                }
                model.YearPrice = thePrice.Price.Value;
            }

            return model;
        }
    }
}
