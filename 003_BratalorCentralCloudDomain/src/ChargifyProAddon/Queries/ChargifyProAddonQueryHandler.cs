/*
 * Answers add-on queries by combining the stored add-on reader with the Pro product add-on web
 * client. Single and paged reads go straight to the reader. Unpaged reads loop through the
 * reader's pages by continuation token and return everything as one page with a null token. The
 * Pro add-on query drains the web client the same way and sorts the result by name. When
 * OnlyUnmapped is set, it also drops every Pro add-on whose Id already appears among the stored
 * add-ons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Pro.WebClient.Domain.ProductAddon;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Models;
using Bratalor.Pro.WebClient.Domain.ProductAddon.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries
{
    public class ChargifyProAddonQueryHandler : IChargifyProAddonQueryHandler
    {
        private readonly IChargifyProAddonReader chargifyProAddonReader;
        private readonly IProductAddonWebClient productAddonWebClient;

        public ChargifyProAddonQueryHandler(
            IChargifyProAddonReader chargifyProAddonReader,
            IProductAddonWebClient productAddonWebClient)
        {
            this.chargifyProAddonReader = chargifyProAddonReader;
            this.productAddonWebClient = productAddonWebClient;
        }

        public async Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await this.chargifyProAddonReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ChargifyProAddonModel>> HandleAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // A paged query returns a single page from the reader, using whatever PageParameters
            // the caller set.
            if (query.Paged)
            {
                return await this.chargifyProAddonReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // GetAllAsync sets Paged to true and replaces PageParameters on this same query
                // object, so the caller's query is changed after this call.
                var result = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                return new PagedResult<ChargifyProAddonModel>
                {
                    ContinuationToken = null,
                    Items = result ?? new List<ChargifyProAddonModel>()
                };
            }
        }


        public async Task<IEnumerable<ProductAddonResponse>> HandleAsync(ChargifyProAddonGetAllProProductAddons query, CancellationToken cancellationToken = default)
        {
            var proAddons = await GetAllProProductAddonsAsync(cancellationToken).ConfigureAwait(false);

            // Filtering runs only when OnlyUnmapped is set and there is at least one Pro add-on;
            // if no add-ons are stored, the whole sorted list is returned.
            if (query.OnlyUnmapped && proAddons != null && proAddons.Any())
            {
                // A fresh query leaves SearchText and Archived unset, so the reader gets no search
                // or archived filter from it.
                var chargifyProAddons = await GetAllAsync(new ChargifyProAddonGetAllQuery(), cancellationToken).ConfigureAwait(false);
                if (chargifyProAddons != null && chargifyProAddons.Any())
                {
                    // Stored Ids and Pro Ids are matched directly; for example, stored Ids {A, C}
                    // against Pro Ids A, B, C leave only B, and the name order is kept.
                    var chargifyProAddonIds = new HashSet<string>(chargifyProAddons.Select(c => c.Id));

                    proAddons = proAddons.Where(p => !chargifyProAddonIds.Contains(p.Id)).ToList();
                }
            }

            return proAddons;
        }

        /// <summary>
        /// Reads every Pro add-on 1000 at a time, following continuation tokens until the client
        /// returns none, then sorts them by Name.
        /// </summary>
        private async Task<IEnumerable<ProductAddonResponse>> GetAllProProductAddonsAsync(CancellationToken cancellationToken = default)
        {
            var query = new ProductAddonGetAllQuery();
            var proAddons = new List<ProductAddonResponse>();
            string continuationToken = null;
            while (true)
            {
                // Each request gets a new PageParametersModel carrying the previous page's token;
                // the first request sends null.
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                var result = await this.productAddonWebClient.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    proAddons.AddRange(result.Items);
                }

                // Only a null token ends the loop, so a page with no items but with a token still
                // leads to another request.
                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            }

            proAddons = proAddons.OrderBy(p => p.Name).ToList();

            return proAddons;
        }


        /// <summary>
        /// Uses the same paging loop against the stored reader; it forces Paged to true and
        /// overwrites PageParameters, so any page settings the caller passed are ignored and all
        /// items are collected.
        /// </summary>
        private async Task<IEnumerable<ChargifyProAddonModel>> GetAllAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken)
        {
            query.Paged = true;

            var chargifyProAddons = new List<ChargifyProAddonModel>();
            string continuationToken = null;
            while (true)
            {
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                var result = await this.chargifyProAddonReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    chargifyProAddons.AddRange(result.Items);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            }

            return chargifyProAddons;
        }

    }
}
