/*
 * Answers read queries for inventory products: one by id, one joined with its distributor product,
 * and lists that can also be joined. Inventory records come from IInventoryProductReader, and
 * distributor catalogue data comes from IDistributorProductQueryHandler. A joined list first
 * fetches inventory, either one page or every page, and collects the distributor references. It
 * then loads those products in batches per distributor and matches them back by a
 * "DistributorId.ProductId" key. The handler keeps no state beyond its two injected collaborators,
 * but fetching every page rewrites PageParameters on the query object the caller passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    public class InventoryProductQueryHandler : IInventoryProductQueryHandler
    {
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IInventoryProductReader inventoryProductReader;

        public InventoryProductQueryHandler(IInventoryProductReader inventoryProductReader,
            IDistributorProductQueryHandler distributorProductQueryHandler)
        {
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.inventoryProductReader = inventoryProductReader;
        }

        public async Task<InventoryProductModel> HandleAsync(InventoryProductGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await inventoryProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reuses the by-id handler so the same AccountId and Id checks apply, then makes a second
        /// lookup keyed by the inventory record's distributor id and distributor product id in the
        /// requested language. The AccountId is not passed on, since the distributor query is
        /// addressed by distributor.
        /// </summary>
        public async Task<InventoryProductWithDetailsModel> HandleAsync(InventoryProductGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            var inventoryProductModel = await HandleAsync(
                new InventoryProductGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                },
                cancellationToken).ConfigureAwait(false);

            var model = new InventoryProductWithDetailsModel
            {
                InventoryProduct = inventoryProductModel
            };

            model.DistributorProduct = await distributorProductQueryHandler.HandleAsync(
                    new DistributorProductGetByIdQuery
                    {
                        DistributorId = inventoryProductModel.DistributorId,
                        Id = inventoryProductModel.DistributorProductId,
                        Language = query.Language
                    },
                    cancellationToken)
                .ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// The nested query.Query decides the paging. If its Paged flag is set, one reader page is
        /// joined; otherwise every inventory product is loaded first.
        /// </summary>
        public async Task<PagedResult<InventoryProductWithDetailsModel>> HandleAsync(
            InventoryProductGetAllWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            if (result?.Items == null || !result.Items.Any())
            {
                // An empty page keeps the inventory continuation token, so the caller can still
                // move to the next page.
                return new PagedResult<InventoryProductWithDetailsModel>
                {
                    Items = new List<InventoryProductWithDetailsModel>(),
                    ContinuationToken = result.ContinuationToken
                };
            }

            // Get all the distributor products
            var ids = result.Items.Select(i =>
                new DistributorProductReferenceModel { DistributorId = i.DistributorId, Id = i.DistributorProductId })
                .ToList();

            // Distributor products are filtered by query.Archived here. An inventory item whose
            // product is filtered out or not found is dropped further down.
            var distributorProducts = await GetAllDistributorProductsWithIdsAsync(ids,
                    query.Language,
                    query.Archived,
                    cancellationToken)
                .ConfigureAwait(false);

            // The key joins the two ids with a dot; for example, distributor "d1" and product "p7"
            // give "d1.p7". The same format is built on the inventory side so the lookup matches.
            // A null result from the helper, which happens when there are no ids, becomes an empty
            // dictionary.
            var dictionary = distributorProducts?.ToDictionary(p => p.DistributorId + "." + p.Id) ??
                             new Dictionary<string, DistributorProductModel>();

            var models = new List<InventoryProductWithDetailsModel>();

            foreach (var item in result.Items)
            {
                var key = item.DistributorId + "." + item.DistributorProductId;

                // Skipping unmatched items means a returned page can hold fewer items than the
                // reader returned, even zero, while a continuation token is still present.
                if (!dictionary.ContainsKey(key))
                {
                    continue;
                }

                var model = new InventoryProductWithDetailsModel
                {
                    InventoryProduct = item,
                    DistributorProduct = dictionary[key]
                };

                models.Add(model);
            }

            // The token comes from the inventory page, not from the distributor lookups, so paging
            // always follows the inventory listing.
            return new PagedResult<InventoryProductWithDetailsModel>
            {
                Items = models,
                ContinuationToken = result.ContinuationToken
            };
        }

        public async Task<PagedResult<InventoryProductModel>> HandleAsync(InventoryProductGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            // With Paged set, the caller's own PageParameters go straight to the reader and a
            // single page is returned.
            if (query.Paged)
            {
                return await inventoryProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // Get _all_ inventory products given the search query
            var items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // The token is null because GetAllAsync has already walked every page.
            return new PagedResult<InventoryProductModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<InventoryProductModel>()
            };
        }

        /// <summary>
        /// Calls the reader repeatedly with up to 1000 items per call, passing each returned
        /// continuation token back in. It stops only when the token is null. A page with no items
        /// but a token still leads to another call. The accumulated list is returned even when it
        /// is empty.
        /// </summary>
        private async Task<IEnumerable<InventoryProductModel>> GetAllAsync(InventoryProductGetAllQuery query,
            CancellationToken cancellationToken = default)
        {
            var orders = new List<InventoryProductModel>();
            string continuationToken = null;

            do
            {
                // This overwrites the PageParameters on the caller's query object, so any page
                // settings the caller supplied are ignored on this path.
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                var result = await inventoryProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    orders.AddRange(result.Items);
                }

                continuationToken = result.ContinuationToken;
            } while (continuationToken != null);

            return orders;
        }

        /// <summary>
        /// Returns null for a null or empty id list, which callers must tolerate. Otherwise it
        /// returns one flat list of products across all distributors, in the order the distributors
        /// and pages were visited.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllDistributorProductsWithIdsAsync(
            IEnumerable<DistributorProductReferenceModel> ids,
            string language,
            bool? archived,
            CancellationToken cancellationToken = default)
        {
            if (ids == null || !ids.Any())
            {
                return null;
            }

            var products = new List<DistributorProductModel>();

            // Group by distributor id
            var groups = ids.GroupBy(i => i.DistributorId);

            // Each distributor is queried on its own, because DistributorProductGetAllQuery
            // carries a single DistributorId.
            foreach (var group in groups)
            {
                // Get all the products per distributor using a maximum of 400 ids per request
                var chunks = group.Select(p => p.Id).ChunkBy(400);

                foreach (var chunk in chunks)
                {
                    string continuationToken = null;

                    // Each chunk of ids is paged to exhaustion at up to 1000 items per call,
                    // ending only when the continuation token comes back null.
                    do
                    {
                        var result = await distributorProductQueryHandler.HandleAsync(
                                new DistributorProductGetAllQuery
                                {
                                    DistributorId = group.Key,
                                    Ids = chunk,
                                    Archived = archived,
                                    PageParameters = new PageParametersModel
                                    {
                                        ContinuationToken = continuationToken,
                                        MaxItemCount = 1000
                                    },
                                    Language = language
                                },
                                cancellationToken)
                            .ConfigureAwait(false);

                        if (result.Items != null && result.Items.Any())
                        {
                            products.AddRange(result.Items);
                        }

                        continuationToken = result.ContinuationToken;
                    } while (continuationToken != null);
                }
            }

            return products;
        }
    }
}
