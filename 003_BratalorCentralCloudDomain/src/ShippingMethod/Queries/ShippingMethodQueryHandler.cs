/*
 * Builds shipping methods by joining stored configurations with flat-rate price points, which are
 * fetched page by page from the component web client. A price point's Handle is matched to a
 * configuration's Id. Prices come from the single USD price, or for other currencies from the
 * matching currency price after CurrencyRounder. Each public overload first normalizes its query
 * in place, then either builds the full list or takes it from the cache under a currency-only key,
 * and finally narrows it with Filter. The summary and by-id overloads reuse the list overloads and
 * map or select from their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Currency.Validators;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Infrastructure;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Component.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Queries
{
    public class ShippingMethodQueryHandler : IShippingMethodQueryHandler
    {
        #region Private Members

        /// <summary>
        /// Stores one full shipping method list per currency key. The cached lists are built with
        /// IncludePickUp set to true, so each caller's own filters are applied after the list is
        /// read.
        /// </summary>
        private readonly ICache cache;
        private readonly IComponentWebClient componentWebClient;
        /// <summary>
        /// Normalizes the currency of every query before it is used for pricing or for a cache key.
        /// </summary>
        private readonly CurrencyValidator currencyValidator;
        private readonly IShippingMethodConfigurationReader shippingMethodConfigurationReader;

        #endregion

        #region Constructors

        public ShippingMethodQueryHandler(IShippingMethodConfigurationReader shippingMethodConfigurationReader,
                                          ICache cache,
                                          IComponentWebClient componentWebClient,
                                          CurrencyValidator currencyValidator)
        {
            this.shippingMethodConfigurationReader = shippingMethodConfigurationReader;
            this.cache = cache;
            this.componentWebClient = componentWebClient;
            this.currencyValidator = currencyValidator;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uncached path that builds the list: normalize the query, load configurations and price
        /// points, join them on Handle and Id, then filter. The caller's query object is changed in
        /// place by the normalization.
        /// </summary>
        public async Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllQuery query,
                                                                        CancellationToken cancellationToken = default)
        {
            await NormalizeQueryAsync(query).ConfigureAwait(false);

            // Computed after normalization. A null currency also counts as non-USD here, while
            // GetPrice treats null as USD.
            var nonUSDCurrency = query.Currency != "USD";

            var shippingMethodConfigurations = await shippingMethodConfigurationReader.GetAllAsync(cancellationToken).ConfigureAwait(false);

            var shippingMethodPricePoints = await GetAllPricePointsAsync(nonUSDCurrency).ConfigureAwait(false);
            // If either source is empty or null, the result is an empty list without filtering.
            // The price points have already been fetched even when the configurations turn out to
            // be empty.
            if (shippingMethodPricePoints == null || !shippingMethodPricePoints.Any())
            {
                return new List<ShippingMethodModel>();
            }

            if (shippingMethodConfigurations == null || !shippingMethodConfigurations.Any())
            {
                return new List<ShippingMethodModel>();
            }

            // Keyed by Handle. Two price points with the same Handle make ToDictionary throw
            // ArgumentException.
            var pricePointsDictionary = shippingMethodPricePoints.ToDictionary(p => p.Handle);

            var result = new List<ShippingMethodModel>();
            foreach (var shippingMethodConfiguration in shippingMethodConfigurations)
            {
                // Only methods present in both sources survive. For example, configurations A and
                // B with price points B and C yield the single method B.
                if (pricePointsDictionary.ContainsKey(shippingMethodConfiguration.Id))
                {
                    var pricePoint = pricePointsDictionary[shippingMethodConfiguration.Id];
                    result.Add(GetShippingMethodFromPricePointAndConfig(shippingMethodConfiguration, pricePoint, query.Currency));
                }
            }

            return Filter(result, query);
        }

        public async Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesQuery query,
                                                                               CancellationToken cancellationToken = default)
        {
            // A missing inner query is replaced by a new one, which the list overload then
            // normalizes and filters like any other.
            if (query.Query == null)
            {
                query.Query = new ShippingMethodGetAllQuery();
            }

            var shippingMethods = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            if (shippingMethods == null || !shippingMethods.Any())
            {
                return new List<ShippingMethodSummaryModel>();
            }

            // Each full model becomes a summary; filtering has already been done by the list
            // overload.
            var result = shippingMethods.Select(x => Map(x)).ToList();
            return result;
        }

        public async Task<IEnumerable<ShippingMethodSummaryModel>> HandleAsync(ShippingMethodGetAllSummariesFromCacheQuery query,
                                                                               CancellationToken cancellationToken = default)
        {
            if (query.Query == null)
            {
                query.Query = new ShippingMethodGetAllQuery();
            }

            // Normalized first, because the normalized currency is both the cache key and the
            // currency used to build the list.
            await NormalizeQueryAsync(query.Query).ConfigureAwait(false);

            // The key holds only the currency, so the factory builds the unfiltered list with
            // IncludePickUp = true. Filter below then applies this caller's ShoppingCart,
            // Registration, Country and IncludePickUp values. Putting the caller's filters into
            // the factory would store one caller's narrowed list for every later caller with that
            // currency.
            var shippingMethods = await cache.GetOrAddAsync($"shippingmethod?currency={query.Query.Currency}",
                                                            () => HandleAsync(new ShippingMethodGetAllQuery { Currency = query.Query.Currency, IncludePickUp = true }, cancellationToken))
                                             .ConfigureAwait(false);
            if (shippingMethods == null || !shippingMethods.Any())
            {
                return new List<ShippingMethodSummaryModel>();
            }

            var filteredShippingMethods = Filter(shippingMethods, query.Query);
            var result = filteredShippingMethods.Select(x => Map(x)).ToList();
            return result;
        }

        public async Task<IEnumerable<ShippingMethodModel>> HandleAsync(ShippingMethodGetAllFromCacheQuery query,
                                                                        CancellationToken cancellationToken = default)
        {
            if (query.Query == null)
            {
                query.Query = new ShippingMethodGetAllQuery();
            }

            await NormalizeQueryAsync(query.Query).ConfigureAwait(false);

            // Uses the same key text and factory as the cached summaries overload, so both read
            // the same entry for a currency.
            var shippingMethods = await cache.GetOrAddAsync($"shippingmethod?currency={query.Query.Currency}",
                                                            () => HandleAsync(new ShippingMethodGetAllQuery { Currency = query.Query.Currency, IncludePickUp = true }, cancellationToken))
                                             .ConfigureAwait(false);
            if (shippingMethods == null || !shippingMethods.Any())
            {
                return new List<ShippingMethodModel>();
            }

            return Filter(shippingMethods, query.Query);
        }

        public async Task<ShippingMethodSummaryModel> HandleAsync(ShippingMethodGetSummaryByIdQuery query,
                                                                  CancellationToken cancellationToken = default)
        {
            // Id must be present before any lookup. The currency normalized here also becomes the
            // currency of the inner list query.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            // Pick-up methods are included, so a pick-up method's Id can still be found. No
            // shopping cart, registration or country filter is set.
            var shippingMethods = await HandleAsync(new ShippingMethodGetAllSummariesQuery
                                                    {
                                                        Query = new ShippingMethodGetAllQuery
                                                                {
                                                                    Currency = query.Currency,
                                                                    IncludePickUp = true
                                                                }
                                                    },
                                                    cancellationToken).ConfigureAwait(false);

            // SingleOrDefault throws InvalidOperationException if more than one summary has the
            // Id. No match raises ObjectNotFoundException with the requested Id.
            var shippingMethod = shippingMethods?.SingleOrDefault(m => m.Id == query.Id);
            if (shippingMethod == null)
            {
                throw new ObjectNotFoundException($"Shipping Method {query.Id} not found");
            }

            return shippingMethod;
        }

        public async Task<ShippingMethodSummaryModel> HandleAsync(ShippingMethodGetSummaryByIdFromCacheQuery query,
                                                                  CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            // Same lookup as the uncached version, but the list comes from the cache, so the price
            // is the one cached for this currency.
            var shippingMethods = await HandleAsync(new ShippingMethodGetAllSummariesFromCacheQuery
                                                    {
                                                        Query = new ShippingMethodGetAllQuery
                                                                {
                                                                    Currency = query.Currency,
                                                                    IncludePickUp = true
                                                                }
                                                    },
                                                    cancellationToken).ConfigureAwait(false);

            var shippingMethod = shippingMethods?.SingleOrDefault(m => m.Id == query.Id);
            if (shippingMethod == null)
            {
                throw new ObjectNotFoundException($"Shipping Method {query.Id} not found");
            }

            return shippingMethod;
        }

        public async Task<ShippingMethodModel> HandleAsync(ShippingMethodGetByIdFromCacheQuery query,
                                                           CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            // Returns the full model rather than a summary, again from the cached list with
            // pick-up methods included.
            var shippingMethods = await HandleAsync(new ShippingMethodGetAllFromCacheQuery
                                                    {
                                                        Query = new ShippingMethodGetAllQuery
                                                                {
                                                                    Currency = query.Currency,
                                                                    IncludePickUp = true
                                                                }
                                                    },
                                                    cancellationToken).ConfigureAwait(false);

            var shippingMethod = shippingMethods?.SingleOrDefault(m => m.Id == query.Id);
            if (shippingMethod == null)
            {
                throw new ObjectNotFoundException($"Shipping Method {query.Id} not found");
            }

            return shippingMethod;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies each filter only when the query sets it and returns a materialized list; empty
        /// or null input gives an empty list. For example, with Country "DE" and IncludePickUp
        /// false, a pick-up method passes the country step but is removed by the pick-up step.
        /// </summary>
        private IEnumerable<ShippingMethodModel> Filter(IEnumerable<ShippingMethodModel> items, ShippingMethodGetAllQuery query)
        {
            if (items == null || !items.Any())
            {
                return new List<ShippingMethodModel>();
            }

            // ShoppingCart and Registration are nullable. A null value leaves that flag
            // unfiltered, while true or false keeps only exact matches.
            if (query.ShoppingCart != null)
            {
                items = items.Where(i => i.ShoppingCart == query.ShoppingCart);
            }

            if (query.Registration != null)
            {
                items = items.Where(i => i.Registration == query.Registration);
            }

            if (!string.IsNullOrEmpty(query.Country))
            {
                // Pick-up methods pass the country check whatever their country lists contain.
                // They are dropped later only if IncludePickUp is false.
                items = items.Where(i => MatchesCountry(query.Country, i.Countries, i.ExcludedCountries) || i.PickUp);
            }

            if (!query.IncludePickUp)
            {
                items = items.Where(i => i.PickUp == false);
            }

            // ToList runs the deferred Where chain now, so later changes to the query object can't
            // alter the returned list.
            return items.ToList();
        }

        /// <summary>
        /// Collects every price point of the fixed flat-rate component, one page per request,
        /// following continuation tokens until the service returns none.
        /// </summary>
        private async Task<IEnumerable<ComponentPricePointModel>> GetAllPricePointsAsync(bool nonUSDCurrency)
        {
            string pageParametersContinuationToken = null;

            var result = new List<ComponentPricePointModel>();
            bool done;
            do
            {
                // Currency prices are requested only for non-USD queries, because GetPrice reads
                // CurrencyPrices only in that case.
                var getAllPricePointsQuery = new ComponentGetAllPricePointsQuery
                                             {
                                                 Handle = "com_shipping_flat_rate", 
                                                 IncludeCurrencyPrices = nonUSDCurrency,
                                                 PageParameters = new PageParametersModel { ContinuationToken = pageParametersContinuationToken }
                                             };

                var response = await componentWebClient.HandleAsync(getAllPricePointsQuery).ConfigureAwait(false);

                // Empty or null pages add nothing, but paging still continues while a token comes
                // back.
                if (response.Items != null && response.Items.Any())
                {
                    result.AddRange(response.Items);
                }

                // A null token marks the last page. Any other token is sent with the next request.
                done = response.ContinuationToken == null;
                pageParametersContinuationToken = response.ContinuationToken;
            } while (!done);

            return result;
        }

        /// <summary>
        /// Chooses between the USD price and a rounded price in the requested currency. For
        /// example, with currency "EUR", the EUR entry of CurrencyPrices is read and then rounded
        /// by CurrencyRounder for "EUR".
        /// </summary>
        private decimal GetPrice(ComponentPricePointModel pricePoint, string currency)
        {
            if (string.IsNullOrEmpty(currency) || currency == "USD")
            {
                // Single requires exactly one entry in Prices; zero or several entries throw
                // InvalidOperationException.
                return pricePoint.Prices.Single().UnitPrice;
            }

            // Exactly one currency price must match the code exactly; none or several throw
            // InvalidOperationException.
            var value = pricePoint.CurrencyPrices.Single(p => p.Currency == currency).Price;
            var result = CurrencyRounder.Round(value, currency);
            return result;
        }

        /// <summary>
        /// Takes ids, name and price from the price point, and delivery range, country lists,
        /// carrier and flags from the configuration.
        /// </summary>
        private ShippingMethodModel GetShippingMethodFromPricePointAndConfig(ShippingMethodConfigurationModel shippingMethodConfiguration,
                                                                             ComponentPricePointModel pricePoint,
                                                                             string currency)
        {
            var result = new ShippingMethodModel
                         {
                             Id = shippingMethodConfiguration.Id,
                             ChargifyComponentId = pricePoint.ComponentId,
                             ChargifyPricePointId = pricePoint.Id,
                             Name = pricePoint.Name,
                             Price = GetPrice(pricePoint, currency),
                             MinimumDays = shippingMethodConfiguration.MinimumDays,
                             MaximumDays = shippingMethodConfiguration.MaximumDays,
                             Countries = shippingMethodConfiguration.Countries,
                             ExcludedCountries = shippingMethodConfiguration.ExcludedCountries,
                             Carrier = shippingMethodConfiguration.Carrier,
                             CarrierMethod = shippingMethodConfiguration.CarrierMethod,
                             ShoppingCart = shippingMethodConfiguration.ShoppingCart,
                             Registration = shippingMethodConfiguration.Registration,
                             PickUp = shippingMethodConfiguration.PickUp
                         };
            return result;
        }

        /// <summary>
        /// Copies the summary fields from a full model; the country lists, carrier and flags other
        /// than PickUp are not carried over.
        /// </summary>
        private ShippingMethodSummaryModel Map(ShippingMethodModel model)
        {
            var result = new ShippingMethodSummaryModel
                         {
                             Id = model.Id,
                             ChargifyComponentId = model.ChargifyComponentId,
                             ChargifyPricePointId = model.ChargifyPricePointId,
                             Name = model.Name,
                             Price = model.Price,
                             MinimumDays = model.MinimumDays,
                             MaximumDays = model.MaximumDays,
                             PickUp = model.PickUp
                         };
            return result;
        }

        /// <summary>
        /// A country matches if it is in the inclusion list, or if a non-empty exclusion list does
        /// not contain it. Examples: Countries [US, CA] and "DE" gives false; Countries null,
        /// ExcludedCountries [RU] and "DE" gives true. Filter calls this only with a non-empty
        /// country.
        /// </summary>
        private bool MatchesCountry(string country, IEnumerable<string> countries, IEnumerable<string> excludedCountries)
        {
            if (string.IsNullOrEmpty(country))
            {
                return true;
            }

            // Inclusion is checked first, so a country listed in both lists still matches.
            if (countries != null && countries.Any() && countries.Contains(country))
            {
                return true;
            }

            // With both lists null or empty, the result is false, so such a method is offered to
            // no country unless it is a pick-up method.
            if (excludedCountries != null && excludedCountries.Any() && !excludedCountries.Contains(country))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normalizes the query in place: currency through the validator, and country to a trimmed
        /// upper-case code or null.
        /// </summary>
        private async Task NormalizeQueryAsync(ShippingMethodGetAllQuery query)
        {
            query.Currency = await currencyValidator.NormalizeAndValidateAsync(query.Currency, nameof(query.Currency)).ConfigureAwait(false);

            if (string.IsNullOrEmpty(query.Country))
            {
                // Empty becomes null, so Filter skips the country step for both null and empty
                // input.
                query.Country = null;
            }
            else
            {
                // For example, " de " becomes "DE". MatchesCountry compares with case-sensitive
                // Contains, so configured country codes must be upper case to match.
                query.Country = query.Country.Trim().ToUpperInvariant();
            }
        }

        #endregion
    }
}
