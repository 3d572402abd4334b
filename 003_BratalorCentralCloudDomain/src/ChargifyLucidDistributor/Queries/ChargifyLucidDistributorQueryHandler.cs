/*
 * Answers distributor queries by reading stored records through the reader and Lucid distributors
 * through the distributor web client. Unpaged requests are served by looping over pages of up to
 * 1000 items until no continuation token comes back, then returning everything in one result. Name
 * lookups use a cached dictionary from normalized names and aliases to ids, built from the full
 * record list when the cache has no entry. The Lucid list can be narrowed to distributors whose id
 * is not yet used by any stored record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.WebClient.Domain.Distributor;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries
{
    public class ChargifyLucidDistributorQueryHandler : IChargifyLucidDistributorQueryHandler
    {
        private readonly IChargifyLucidDistributorReader chargifyLucidDistributorReader;
        private readonly IDistributorWebClient distributorWebClient;
        private readonly ICache cache;

        public ChargifyLucidDistributorQueryHandler(IChargifyLucidDistributorReader chargifyLucidDistributorReader, IDistributorWebClient distributorWebClient, ICache cache)
        {
            this.chargifyLucidDistributorReader = chargifyLucidDistributorReader;
            this.distributorWebClient = distributorWebClient;
            this.cache = cache;
        }

        public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorGetByIdQuery query, CancellationToken cancellationToken = default)
            => await this.chargifyLucidDistributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<PagedResult<ChargifyLucidDistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Paged requests go straight to the reader, so the caller handles continuation tokens
            // itself.
            if (query.Paged)
            {
                return await this.chargifyLucidDistributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var distributors = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            // A null continuation token marks the whole set as returned, and Items is never null
            // here.
            return new PagedResult<ChargifyLucidDistributorModel>
            {
                ContinuationToken = null,
                Items = distributors ?? new List<ChargifyLucidDistributorModel>()
            };
        }

        public async Task<string> HandleAsync(ChargifyLucidDistributorGetIdByNameFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            // GetOrAddAsync returns the cached dictionary when one is present and otherwise builds
            // it from all stored records.
            var nameIdDictionary = await this.cache.GetOrAddAsync("chargifyluciddistributors.nameiddictionary", () => GetNameIdDictionaryAsync(cancellationToken)).ConfigureAwait(false);

            // The query name is normalized at the same Full level used for the keys, so any
            // spelling that normalizes alike finds the same id.
            var key = StringNormalizer.Normalize(query.Name, StringNormalizerLevelEnum.Full);

            if (!nameIdDictionary.ContainsKey(key))
            {
                throw new ObjectNotFoundException($"Chargify Lucid Distributor with name (or alias) {query.Name} not found");
            }

            return nameIdDictionary[key];
        }

        /// <summary>
        /// Maps each record's normalized name and each of its normalized aliases to that record's
        /// id; Dictionary.Add throws ArgumentException if two entries normalize to the same key.
        /// </summary>
        private async Task<Dictionary<string, string>> GetNameIdDictionaryAsync(CancellationToken cancellationToken)
        {
            var chargifyLucidDistributors = await GetAllAsync(new ChargifyLucidDistributorGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false);

            var nameIdDictionary = new Dictionary<string, string>();

            foreach (var chargifyLucidDistributor in chargifyLucidDistributors)
            {
                nameIdDictionary.Add(StringNormalizer.Normalize(chargifyLucidDistributor.Name, StringNormalizerLevelEnum.Full), chargifyLucidDistributor.Id);

                if (chargifyLucidDistributor.Aliases!=null && chargifyLucidDistributor.Aliases.Any())
                {
                    foreach (var alias in chargifyLucidDistributor.Aliases)
                    {
                        nameIdDictionary.Add(StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full), chargifyLucidDistributor.Id);
                    }
                }
            }

            return nameIdDictionary;
        }

        public async Task<IEnumerable<Lucid.Cloud.Domain.Distributor.Models.DistributorModel>> HandleAsync(ChargifyLucidDistributorGetAllLucidDistributors query, CancellationToken cancellationToken = default)
        {
            var lucidDistributors = await this.GetAllLucidDistributorsAsync(cancellationToken).ConfigureAwait(false);

            // Filtering happens only when it is requested and there is something to filter; the id
            // comparison relies on stored records reusing Lucid distributor ids.
            if (query.OnlyUnmapped && lucidDistributors != null && lucidDistributors.Any())
            {
                var chargifyLucidDistributors = await this.GetAllAsync(new ChargifyLucidDistributorGetAllQuery(), cancellationToken).ConfigureAwait(false);

                if (chargifyLucidDistributors != null && chargifyLucidDistributors.Any())
                {
                    // The ids go into a HashSet so that each Lucid distributor is checked against
                    // them in constant time.
                    var chargifyLucidDistributorIds = new HashSet<string>(chargifyLucidDistributors.Select(c => c.Id));

                    lucidDistributors = lucidDistributors.Where(p => !chargifyLucidDistributorIds.Contains(p.Id)).ToList();
                }
            }

            // Results are ordered by name, whether filtered or not.
            return lucidDistributors?.OrderBy(p => p.Name).ToList();
        }

        /// <summary>
        /// Fetches every Lucid distributor page by page; a page with no items but with a token
        /// still leads to another request.
        /// </summary>
        private async Task<IEnumerable<Lucid.Cloud.Domain.Distributor.Models.DistributorModel>> GetAllLucidDistributorsAsync(CancellationToken cancellationToken = default)
        {
            var query = new DistributorGetAllQuery();
            var products = new List<Lucid.Cloud.Domain.Distributor.Models.DistributorModel>();
            string continuationToken = null;

            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                // Example: if the client returns 1000, 1000 and 500 items with tokens on the first
                // two pages, this loop makes three calls and collects 2500 items.
                var pagedResult = await this.distributorWebClient.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    products.AddRange(pagedResult.Items);
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }

            return products;
        }

        /// <summary>
        /// Sets Paged and PageParameters on the query object it is given, so the caller's query is
        /// changed, while any other filter on it, such as Archived, applies to every page.
        /// </summary>
        private async Task<IEnumerable<ChargifyLucidDistributorModel>> GetAllAsync(ChargifyLucidDistributorGetAllQuery query, CancellationToken cancellationToken)
        {
            query.Paged = true;
            var chargifyLucidDistributors = new List<ChargifyLucidDistributorModel>();
            string continuationToken = null;

            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };
                var pagedResult = await this.chargifyLucidDistributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    chargifyLucidDistributors.AddRange(pagedResult.Items);
                }

                // Only a null token ends the loop; an empty string would be sent back as the next
                // token.
                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }

            return chargifyLucidDistributors;
        }

    }
}
