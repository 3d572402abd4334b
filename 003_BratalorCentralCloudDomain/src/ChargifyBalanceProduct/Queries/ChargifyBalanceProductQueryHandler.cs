/*
 * Serves reads for balance products by combining stored products from the reader, Pro products
 * fetched from a web client, and a name-to-id lookup kept in a cache. Single items and single
 * pages pass straight through to the reader. Unpaged requests and Pro product listings loop over
 * continuation tokens, 1000 items at a time, until none remains. The name lookup is built from
 * every stored product's normalized name and aliases. Later calls reuse whatever dictionary the
 * cache holds for its key.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

using Bratalor.Pro.WebClient.Domain.Product;
using Bratalor.Pro.WebClient.Domain.Product.Commands;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using Bratalor.Pro.WebClient.Domain.Product.Queries;

using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Queries
{
    public class ChargifyBalanceProductQueryHandler : IChargifyBalanceProductQueryHandler
    {
        private readonly IChargifyBalanceProductReader chargifyBalanceProductReader;

        private readonly IProductWebClient proProductWebClient;
        private readonly ICache cache;

        public ChargifyBalanceProductQueryHandler(IChargifyBalanceProductReader chargifyBalanceProductReader, IProductWebClient proProductWebClient, ICache cache)
        {
            this.chargifyBalanceProductReader = chargifyBalanceProductReader;
            this.proProductWebClient = proProductWebClient;
            this.cache = cache;
        }

        public async Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await chargifyBalanceProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// With Paged true, the reader returns one page and its continuation token. Otherwise all
        /// pages are gathered into one result with a null continuation token and a non-null Items
        /// list. GetAllAsync sets Paged to true on the query it receives, so the caller's query
        /// object comes back changed.
        /// </summary>
        public async Task<PagedResult<ChargifyBalanceProductModel>> HandleAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Paged)
            {
                return await chargifyBalanceProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                return new PagedResult<ChargifyBalanceProductModel>
                {
                    ContinuationToken = null,
                    Items = items ?? new List<ChargifyBalanceProductModel>()
                };
            }
        }

        /// <summary>
        /// Returns all Pro products sorted by Name. With OnlyUnmapped, it drops any whose Id equals
        /// the Id of a stored balance product, in line with the command handler's rule that a
        /// balance product's id is a Pro product id. Example: Pro ids {a, b, c} and balance product
        /// ids {b} give {a, c}.
        /// </summary>
        public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyBalanceProductGetAllProProducts query, CancellationToken cancellationToken = default)
        {
            var proProducts = await GetAllProProductsAsync(cancellationToken).ConfigureAwait(false);

            if (query.OnlyUnmapped && proProducts != null && proProducts.Any())
            {
                var chargifyBalanceProductsQuery = new ChargifyBalanceProductGetAllQuery();
                var chargifyBalanceProducts = await GetAllAsync(chargifyBalanceProductsQuery, cancellationToken).ConfigureAwait(false);
                if (chargifyBalanceProducts != null && chargifyBalanceProducts.Any())
                {
                    var usedIds = new HashSet<string>(chargifyBalanceProducts.Select(c => c.Id));
                    proProducts = proProducts.Where(p => !usedIds.Contains(p.Id)).ToList();
                }
            }
            return proProducts;
        }

        /// <summary>
        /// Pages through the Pro product web client up to 1000 at a time. Each round sends the last
        /// continuation token, appends any items, and stops when the response token is null.
        /// Example: if each page is filled, 2500 products take three requests returning 1000, 1000
        /// and 500. The combined list is then sorted by Name.
        /// </summary>
        private async Task<IEnumerable<ProductResponse>> GetAllProProductsAsync(CancellationToken cancellationToken = default)
        {
            var query = new ProductGetAllQuery();
            var proProducts = new List<ProductResponse>();
            var continuationToken = (string)null;
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,                    
                    MaxItemCount = 1000
                };
                var response = await proProductWebClient.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (response.Items != null && response.Items.Any())
                {
                    proProducts.AddRange(response.Items);
                }
                if (response.ContinuationToken == null)
                {
                    break; // no more continuation, nothing more to get
                }
                continuationToken = response.ContinuationToken;
            }
            proProducts = proProducts.OrderBy(p => p.Name).ToList();
            return proProducts;
        }

        /// <summary>
        /// Uses the same paging loop as GetAllProProductsAsync, but against the reader. Paged is
        /// forced to true so the reader returns one page per call, and each continuation token
        /// drives the next request. Results keep the reader's order.
        /// </summary>
        private async Task<IEnumerable<ChargifyBalanceProductModel>> GetAllAsync(ChargifyBalanceProductGetAllQuery query, CancellationToken cancellationToken)
        {
            query.Paged = true;
            var result = new List<ChargifyBalanceProductModel>();
            var continuationToken = (string)null;
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };
                var response = await chargifyBalanceProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (response.Items != null && response.Items.Any())
                {
                    result.AddRange(response.Items);
                }
                if (response.ContinuationToken == null)
                {
                    break; // no more continuation, nothing more to get
                }
                continuationToken = response.ContinuationToken;
            }
            return result;
        }

        /// <summary>
        /// Rejects an empty name, then gets the name dictionary from the cache under a fixed key.
        /// GetAddAsync builds it with GetNameIdDictionaryAsync only when the cache has none. The
        /// query name is normalized the same way as the keys, so any form that normalizes equal to
        /// a stored name or alias finds its product; otherwise ObjectNotFoundException is thrown.
        /// </summary>
        public async Task<string> HandleAsync(ChargifyBalanceProductGetIdByNameFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            var nameIdDictionary = await cache.GetOrAddAsync("chargifybalanceproducts.nameiddictionary", () => GetNameIdDictionaryAsync(cancellationToken)).ConfigureAwait(false);
            var normalizedName = StringNormalizer.Normalize(query.Name, StringNormalizerLevelEnum.Full);
            if (!nameIdDictionary.ContainsKey(normalizedName))
            {
                throw new ObjectNotFoundException($"Chargify Balance Product with name (or alias) {query.Name} not found");
            }
            return nameIdDictionary[normalizedName];
        }

        /// <summary>
        /// Maps each product's normalized name, and each of its normalized aliases, to the product
        /// id, across all products with no Archived filter set. Dictionary.Add throws
        /// ArgumentException on a repeated key, so building fails if two products, or a name and an
        /// alias, normalize to the same string.
        /// </summary>
        private async Task<Dictionary<string, string>> GetNameIdDictionaryAsync(CancellationToken cancellationToken)
        {
            var query = new ChargifyBalanceProductGetAllQuery { Paged = false };
            var chargifyBalanceProducts = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            var result = new Dictionary<string, string>();
            foreach (var chargifyBalanceProduct in chargifyBalanceProducts)
            {
                result.Add(StringNormalizer.Normalize(chargifyBalanceProduct.Name, StringNormalizerLevelEnum.Full), chargifyBalanceProduct.Id);
                if (chargifyBalanceProduct.Aliases != null && chargifyBalanceProduct.Aliases.Any())
                {
                    foreach (var alias in chargifyBalanceProduct.Aliases)
                    {
                        result.Add(StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full), chargifyBalanceProduct.Id);
                    }
                }
            }
            return result;
        }
    }
}
