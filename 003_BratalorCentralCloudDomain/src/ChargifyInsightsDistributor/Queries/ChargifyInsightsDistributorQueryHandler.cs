/*
 * Answers read queries over mapped distributor records and over the external distributor list.
 * Single records and paged lists go straight to the reader. Unpaged lists, name lookups and the
 * external list are built by requesting pages of up to 1000 items until no continuation token
 * comes back. Name lookups use a dictionary from fully normalized names and aliases to ids. That
 * dictionary is stored in the cache under a fixed key, so lookups see the records as they were
 * when it was built, for as long as that entry stands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.WebClient.Domain.Distributor;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries
{
    public class ChargifyInsightsDistributorQueryHandler : IChargifyInsightsDistributorQueryHandler
    {
        private readonly IChargifyInsightsDistributorReader chargifyInsightsDistributorReader;
        private readonly IDistributorWebClient distributorWebClient;
        private readonly ICache cache;

        public ChargifyInsightsDistributorQueryHandler(IChargifyInsightsDistributorReader chargifyInsightsDistributorReader,
            IDistributorWebClient distributorWebClient, ICache cache)
        {
            this.chargifyInsightsDistributorReader = chargifyInsightsDistributorReader;
            this.distributorWebClient = distributorWebClient;
            this.cache = cache;
        }


        public async Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await chargifyInsightsDistributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ChargifyInsightsDistributorModel>> HandleAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // A paged query returns the reader's single page, with its token, unchanged. An
            // unpaged query gathers all pages and returns them with a null token and a list that
            // is never null.
            if (query.Paged)
            {
                return await chargifyInsightsDistributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var items = await GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            return new PagedResult<ChargifyInsightsDistributorModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<ChargifyInsightsDistributorModel>()
            };
        }

        /// <summary>
        /// The factory runs only when the cache has no dictionary under this key. The query name is
        /// normalized the same way as the keys, and ObjectNotFoundException is thrown when no name
        /// or alias matches.
        /// </summary>
        public async Task<string> HandleAsync(ChargifyInsightsDistributorGetIdByNameFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            var dictionary = await cache.GetOrAddAsync("chargifyinsightsdistributors.nameiddictionary", () => GetNameIdDictionaryAsync(cancellationToken))
                .ConfigureAwait(false);

            var normalizedName = StringNormalizer.Normalize(query.Name, StringNormalizerLevelEnum.Full);
            if (!dictionary.ContainsKey(normalizedName))
            {
                throw new ObjectNotFoundException($"Chargify Insights Distributor with name (or alias) {query.Name} not found");
            }

            return dictionary[normalizedName];
        }

        /// <summary>
        /// Reads every record, with no Archived value set, so archived records are included. Each
        /// record adds its normalized name and each alias, all mapped to its id. Dictionary.Add
        /// throws when a key is already present, so two entries that normalize alike make the build
        /// fail, even within one record.
        /// </summary>
        private async Task<Dictionary<string, string>> GetNameIdDictionaryAsync(CancellationToken cancellationToken)
        {
            var getAllTask = GetAllAsync(new ChargifyInsightsDistributorGetAllQuery
            {
                Paged = false,
            }, cancellationToken).ConfigureAwait(false);

            var items = await getAllTask;

            var dictionary = new Dictionary<string, string>();
            foreach (var item in items)
            {
                dictionary.Add(StringNormalizer.Normalize(item.Name, StringNormalizerLevelEnum.Full), item.Id);

                if (item.Aliases != null && item.Aliases.Any())
                {
                    foreach (var alias in item.Aliases)
                    {
                        dictionary.Add(StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full), item.Id);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Returns the external distributors sorted by name. When OnlyUnmapped is set, distributors
        /// whose id already belongs to a mapped record are removed, archived ones included. The
        /// mapped records are read only when the external list has items.
        /// </summary>
        public async Task<IEnumerable<DistributorModel>> HandleAsync(
            ChargifyInsightsDistributorGetAllInsightsDistributors query, CancellationToken cancellationToken = default)
        {
            var insightsDistributors = await GetAllInsightsDistributorsAsync(cancellationToken).ConfigureAwait(false);
            
            if (query.OnlyUnmapped && insightsDistributors != null && insightsDistributors.Any())
            {
                var chargifyInsightsDistributors = await GetAllAsync(new ChargifyInsightsDistributorGetAllQuery(), cancellationToken)
                    .ConfigureAwait(false);

                if (chargifyInsightsDistributors != null && chargifyInsightsDistributors.Any())
                {
                    var chargifyInsightsDistributorIds = new HashSet<string>(chargifyInsightsDistributors
                        .Select(c => c.Id));
                    
                    insightsDistributors = insightsDistributors
                        .Where(p => !chargifyInsightsDistributorIds.Contains(p.Id))
                        .ToList();
                }
            }

            return insightsDistributors?.OrderBy(p => p.Name).ToList();
        }

        /// <summary>
        /// Reuses one query object and replaces its page parameters on each pass. An empty page
        /// that still has a continuation token does not stop the loop; only a null token does. The
        /// result is never null.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllInsightsDistributorsAsync(
            CancellationToken cancellationToken = default)
        {
            var query = new DistributorGetAllQuery();

            var items = new List<DistributorModel>();

            string continuationToken = null;
            
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                var result = await distributorWebClient.HandleAsync(query, cancellationToken)
                    .ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    items.AddRange(result.Items);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return items;
        }

        /// <summary>
        /// Changes the caller's query: Paged is set to true and PageParameters is overwritten on
        /// each pass, so the object passed in keeps the last page's settings afterwards. For
        /// example, if the reader fills each page, 2500 records come back as pages of 1000, 1000
        /// and 500, and the third page has a null token.
        /// </summary>
        private async Task<IEnumerable<ChargifyInsightsDistributorModel>> GetAllAsync(ChargifyInsightsDistributorGetAllQuery query, CancellationToken cancellationToken)
        {
            query.Paged = true;

            var items = new List<ChargifyInsightsDistributorModel>();

            string continuationToken = null;
            
            while (true)
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                var result = await chargifyInsightsDistributorReader.HandleAsync(query, cancellationToken)
                    .ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    items.AddRange(result.Items);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return items;
        }
    }
}
