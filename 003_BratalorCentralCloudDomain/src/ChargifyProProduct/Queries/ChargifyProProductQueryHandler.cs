/*
 * Answers pro product link queries. Single-id and paged reads go straight to the link reader. The
 * full list, the catalogue listing and the handle lookup each read page after page until the
 * continuation token comes back null. The handle lookup builds its map from that full list and
 * stores it in the shared cache under a fixed key.
 */
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Pro.WebClient.Domain.Product;
using Bratalor.Pro.WebClient.Domain.Product.Models;
using Bratalor.Pro.WebClient.Domain.Product.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    /// <summary>
    /// Reads Pro product links and the pro catalogue, both paged 1000 at a time, and keeps a cached map
    /// from handles and handle aliases to ids.
    /// </summary>
    public class ChargifyProProductQueryHandler : IChargifyProProductQueryHandler
    {
        /// <summary>
        /// The reader serves stored links, the web client serves the pro catalogue, and the cache
        /// holds the handle map.
        /// </summary>
        private readonly IChargifyProProductReader chargifyProProductReader;
        private readonly IProductWebClient proProductWebClient;
        private readonly ICache cache;

        public ChargifyProProductQueryHandler(IChargifyProProductReader chargifyProProductReader, IProductWebClient proProductWebClient, ICache cache)
        {
            this.chargifyProProductReader = chargifyProProductReader;
            this.proProductWebClient = proProductWebClient;
            this.cache = cache;
        }

        public async Task<ChargifyProProductModel> HandleAsync(ChargifyProProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await this.chargifyProProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ChargifyProProductModel>> HandleAsync(ChargifyProProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // The query's constructor sets Paged to true, so only a caller that sets it false
            // reaches the loop below.
            if (query.Paged)
            {
                return await this.chargifyProProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // Every page is gathered into one result, and its null continuation token tells the
            // caller nothing follows; GetAllAsync also sets Paged back to true on this same query
            // object.
            var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            return new PagedResult<ChargifyProProductModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<ChargifyProProductModel>(),
            };
        }

        /// <summary>
        /// Every page of the pro catalogue, sorted by name.
        /// </summary>
        public async Task<IEnumerable<ProductResponse>> HandleAsync(ChargifyProProductGetAllProProducts query, CancellationToken cancellationToken = default)
        {
            var productQuery = new ProductGetAllQuery();
            var proProducts = new List<ProductResponse>();
            string continuationToken = null;
            // Only a null token ends the loop, and a page with no items but a token still
            // continues. For example, pages of 1000, 1000 and 200 items with tokens t1, t2 and
            // null give 2200 products after three calls.
            while (true)
            {
                productQuery.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                var result = await this.proProductWebClient.HandleAsync(productQuery, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    proProducts.AddRange(result.Items);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            // With OnlyUnmapped, drops catalogue products whose id already has a link, as the sibling catalogue areas do.
            if (query.OnlyUnmapped && proProducts.Any())
            {
                // Every stored link is read again to build the id set. For example, catalogue ids
                // A, B and C with one link of id A leave B and C.
                var mappedIds = new HashSet<string>((await this.GetAllAsync(new ChargifyProProductGetAllQuery(), cancellationToken).ConfigureAwait(false)).Select(c => c.Id));
                proProducts = proProducts.Where(p => !mappedIds.Contains(p.Id)).ToList();
            }

            // OrderBy is a stable sort, so products with equal names keep the order of their
            // pages.
            return proProducts.OrderBy(p => p.Name).ToList();
        }

        /// <summary>
        /// Returns the id for a handle or former handle. Unknown handles throw ObjectNotFoundException.
        /// </summary>
        public async Task<string> HandleAsync(ChargifyProProductGetIdByHandleFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // The handle is checked before the cache is touched, so a handle the validator rejects
            // never causes the map to be built.
            RequiredStringValidator.Validate(query.Handle, nameof(query.Handle));

            // The map builder is passed as a delegate, so the links are read only when the cache
            // invokes it, and the build then uses this call's cancellation token.
            var dictionary = await this.cache.GetOrAddAsync(
                "chargifyproproducts.handleiddictionary",
                () => this.GetHandleIdDictionaryAsync(cancellationToken)).ConfigureAwait(false);

            // The map uses the default ordinal, case-sensitive comparer, so a handle that differs
            // only in letter case is not found.
            if (!dictionary.ContainsKey(query.Handle))
            {
                throw new ObjectNotFoundException($"Chargify Pro Product with handle (or alias) {query.Handle} not found");
            }

            return dictionary[query.Handle];
        }

        private async Task<Dictionary<string, string>> GetHandleIdDictionaryAsync(CancellationToken cancellationToken)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var chargifyProProduct in await this.GetAllAsync(new ChargifyProProductGetAllQuery(), cancellationToken).ConfigureAwait(false))
            {
                // Add throws ArgumentException when the key is already present, so a handle or
                // alias shared by two links, or repeated on one link, makes the whole map build
                // fail.
                dictionary.Add(chargifyProProduct.Handle, chargifyProProduct.Id);
                // A link whose HandleAliases is null adds only its handle.
                foreach (var alias in chargifyProProduct.HandleAliases ?? Enumerable.Empty<string>())
                {
                    dictionary.Add(alias, chargifyProProduct.Id);
                }
            }

            return dictionary;
        }

        private async Task<IEnumerable<ChargifyProProductModel>> GetAllAsync(ChargifyProProductGetAllQuery query, CancellationToken cancellationToken)
        {
            // Reads are forced to be paged whatever the caller set, and the loop overwrites
            // PageParameters on the same object, so the caller's query is left changed.
            query.Paged = true;
            var chargifyProProducts = new List<ChargifyProProductModel>();
            string continuationToken = null;
            while (true)
            {
                query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                var result = await this.chargifyProProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    chargifyProProducts.AddRange(result.Items);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return chargifyProProducts;
        }
    }
}
