/*
 * Answers vector queries. Single-vector and paged lookups go straight to the vector reader. For an
 * item listing, the vectors touching the given item id are loaded and each is reduced to the id at
 * its other end. Those ids are parsed and grouped by identifier type, each group is filled in
 * place from the distributor product, distributor or virtual item readers, and the rows are then
 * sorted by name. Every bulk loader sends its id filters in chunks and follows continuation tokens
 * until a response carries none.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using ZettaVision.CloudCore.Domain.Models;
    using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Distributor.Models;
    using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
    using Bratalor.Insights.Cloud.Domain.Vector.Common;
    using Bratalor.Insights.Cloud.Domain.Vector.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Vector.Models;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

    public class VectorQueryHandler : IVectorQueryHandler
    {
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IVirtualItemReader virtualItemReader;
        private readonly IDistributorReader distributorReader;
        private readonly IVectorReader vectorReader;

        public VectorQueryHandler(IVectorReader vectorReader, IDistributorProductReader distributorProductReader, IVirtualItemReader virtualItemReader, IDistributorReader distributorReader)
        {
            this.distributorProductReader = distributorProductReader;
            this.virtualItemReader = virtualItemReader;
            this.distributorReader = distributorReader;
            this.vectorReader = vectorReader;
        }

        /// <summary>
        /// Passes the query straight to the vector reader with no validation or post-processing.
        /// </summary>
        public async Task<VectorModel> HandleAsync(VectorGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await this.vectorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// When Paged is set, the reader's own page and continuation token are returned. Otherwise
        /// GetAllAsync walks every chunk and page, and the result carries a null continuation
        /// token.
        /// </summary>
        public async Task<PagedResult<VectorModel>> HandleAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Paged)
            {
                return await this.vectorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            return new PagedResult<VectorModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<VectorModel>() // to return http 200 when empty
            };
        }

        /// <summary>
        /// Lists the items at the other end of each vector that touches query.ItemId, with names
        /// and types filled from their own readers. Paging and the continuation token come from the
        /// vector query, so when Paged is set the sort by name applies within one page only.
        /// </summary>
        public async Task<PagedResult<VectorItemModel>> HandleAsync(VectorGetItemsQuery query, CancellationToken cancellationToken = default)
        {
            // ItemId is checked by RequiredStringValidator before any reader call, because it
            // decides which end of each vector is the other one.
            RequiredStringValidator.Validate(query.ItemId, "ItemId");

            var baseResult = await this.HandleAsync(new VectorGetAllQuery { ItemId = query.ItemId, Paged = query.Paged, PageParameters = query.PageParameters }, cancellationToken).ConfigureAwait(false);
            // With no vectors there are no item ids to parse, so an empty list is returned
            // together with the vector query's token.
            if (baseResult.Items == null || !baseResult.Items.Any())
            {
                return new PagedResult<VectorItemModel>
                {
                    ContinuationToken = baseResult.ContinuationToken,
                    Items = new List<VectorItemModel>() // to return http 200 when empty
                };
            }

            // Each vector becomes a row that holds only the id of its other end. For ItemId
            // "virtualitems.v1" and a vector with Item1Id "virtualitems.v1" and Item2Id
            // "distributors.d1.distributorproducts.p9", the row id is the product id. Rows are
            // grouped by the Type.Name of the parsed identifier.
            var groups = baseResult.Items
                .Select(v => new VectorItemModel { Id = VectorItemIdParser.GetVectorItemId(query.ItemId, v) })
                .GroupBy(vi => VectorItemIdParser.Parse(vi.Id).GetType().Name);

            var vectorItems = new List<VectorItemModel>();
            // The groups are built lazily when enumerated here. At that point Parse throws for an
            // id in neither format, and GetVectorItemId throws for a vector that does not include
            // ItemId.
            foreach (var group in groups)
            {
                // Keys are compared with nameof, so they match the Type.Name strings produced by
                // the grouping.
                if (group.Key == nameof(DistributorProductIdentifier))
                {
                    await this.UpdateDistributorProductsAsync(group, cancellationToken).ConfigureAwait(false);
                }
                else if (group.Key == nameof(VirtualItemIdentifier))
                {
                    await this.UpdateVirtualItemsAsync(group, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    throw new InvalidOperationException($"Unknown type for Vector Item {group.Key}");
                }

                // The update methods set Name, Type and Archived on the same row objects the group
                // holds, so the rows added here are already filled in.
                vectorItems.AddRange(group);
            }

            // Sorts across both groups by the filled Name, using the default string comparer, so
            // the grouping order is not kept.
            vectorItems = vectorItems.OrderBy(v => v.Name).ToList();

            return new PagedResult<VectorItemModel>
            {
                ContinuationToken = baseResult.ContinuationToken,
                Items = vectorItems
            };
        }

        /// <summary>
        /// Fills every distributor product row. Ids are parsed back into identifiers, and the
        /// distinct distributors and the products are fetched in bulk. Each row is matched by a
        /// dictionary key built in the same text format as VectorItemIdGenerator, so the key equals
        /// the row id. A missing product or distributor throws ObjectNotFoundException rather than
        /// leaving a row blank.
        /// </summary>
        private async Task UpdateDistributorProductsAsync(IEnumerable<VectorItemModel> vectorItems, CancellationToken cancellationToken = default)
        {
            // The Select is deferred, so each id is parsed again every time
            // distributorProductIdentifiers is enumerated, including inside
            // GetAllDistributorProductsAsync.
            var distributorProductIdentifiers = vectorItems.Select(vi => VectorItemIdParser.Parse(vi.Id) as DistributorProductIdentifier);
            var distributorIds = distributorProductIdentifiers?.Select(i => i.DistributorId).Distinct().ToList();
            var distributors = await this.GetAllDistributorsAsync(distributorIds, cancellationToken).ConfigureAwait(false);
            // ToDictionary throws if the reader returns two distributors with the same Id.
            var distributorDictionary = distributors.ToDictionary(p => p.Id);
            var distributorProducts = await this.GetAllDistributorProductsAsync(distributorProductIdentifiers, cancellationToken).ConfigureAwait(false);
            var distributorProductDictionary = distributorProducts.ToDictionary(p => $"distributors.{p.DistributorId}.distributorproducts.{p.Id}");

            foreach (var vectorItem in vectorItems)
            {
                if (!distributorProductDictionary.ContainsKey(vectorItem.Id))
                {
                    throw new ObjectNotFoundException($"{vectorItem.Id} not found");
                }

                var distributorProduct = distributorProductDictionary[vectorItem.Id];
                if (!distributorDictionary.ContainsKey(distributorProduct.DistributorId))
                {
                    throw new ObjectNotFoundException($"{nameof(Distributor)} {distributorProduct.DistributorId} not found");
                }

                var distributor = distributorDictionary[distributorProduct.DistributorId];

                // With abbreviation "ACM" and product name "Bolt" the name becomes "ACM - Bolt"; a
                // null or empty abbreviation leaves just "Bolt".
                vectorItem.Name = string.IsNullOrEmpty(distributor.Abbreviation)
                    ? distributorProduct.Name
                    : distributor.Abbreviation + " - " + distributorProduct.Name;
                vectorItem.Type = VectorItemTypeEnum.DistributorProduct;
                vectorItem.Archived = distributorProduct.Archived;
            }
        }

        /// <summary>
        /// Same pattern for virtual item rows, which also copy IsCollection and IsCollectionItem
        /// into a new VirtualItemType object. A row whose virtual item is not returned throws
        /// ObjectNotFoundException.
        /// </summary>
        private async Task UpdateVirtualItemsAsync(IEnumerable<VectorItemModel> vectorItems, CancellationToken cancellationToken = default)
        {
            var virtualItemIdentifiers = vectorItems.Select(vi => VectorItemIdParser.Parse(vi.Id) as VirtualItemIdentifier);
            var virtualItems = await this.GetAllVirtualItemsAsync(virtualItemIdentifiers, cancellationToken).ConfigureAwait(false);
            var virtualItemDictionary = virtualItems.ToDictionary(p => $"virtualitems.{p.Id}");

            foreach (var vectorItem in vectorItems)
            {
                if (!virtualItemDictionary.ContainsKey(vectorItem.Id))
                {
                    throw new ObjectNotFoundException($"{vectorItem.Id} not found");
                }

                var virtualItem = virtualItemDictionary[vectorItem.Id];
                vectorItem.Name = virtualItem.Name;
                vectorItem.Type = VectorItemTypeEnum.VirtualItem;
                vectorItem.VirtualItemType = new VectorItemVirtualItemTypeModel { IsCollection = virtualItem.IsCollection, IsCollectionItem = virtualItem.IsCollectionItem };
                vectorItem.Archived = virtualItem.Archived;
            }
        }

        /// <summary>
        /// Returns an empty list without any reader call when there are no identifiers. Otherwise
        /// the ids are passed to Chunker.ChunkBy with 400, and one query is sent per chunk.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetAllVirtualItemsAsync(IEnumerable<VirtualItemIdentifier> virtualItemIdentifiers, CancellationToken cancellationToken = default)
        {
            if (virtualItemIdentifiers == null || !virtualItemIdentifiers.Any())
            {
                return new List<VirtualItemModel>();
            }

            var virtualItems = new List<VirtualItemModel>();

            // to avoid errors with Maximum URL size
            var chunks = Chunker.ChunkBy(virtualItemIdentifiers.Select(i => i.Id), 400);
            foreach (var chunk in chunks)
            {
                var response = await this.virtualItemReader.HandleAsync(new VirtualItemGetAllQuery { Ids = chunk }, cancellationToken).ConfigureAwait(false);
                if (response.Items != null && response.Items.Any())
                {
                    virtualItems.AddRange(response.Items);
                }

                // Each follow-up request repeats the chunk's Ids together with the previous
                // response's token, until the reader returns a null token.
                while (response.ContinuationToken != null)
                {
                    response = await this.virtualItemReader.HandleAsync(new VirtualItemGetAllQuery { Ids = chunk, PageParameters = new PageParametersModel { ContinuationToken = response.ContinuationToken } }, cancellationToken).ConfigureAwait(false);
                    if (response.Items != null && response.Items.Any())
                    {
                        virtualItems.AddRange(response.Items);
                    }
                }
            }

            return virtualItems;
        }

        /// <summary>
        /// The product query takes a single DistributorId, so identifiers are grouped by
        /// distributor first, and each group is chunked and paged separately. Products from three
        /// distributors need at least three reader calls.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllDistributorProductsAsync(IEnumerable<DistributorProductIdentifier> distributorProductIdentifiers, CancellationToken cancellationToken = default)
        {
            if (distributorProductIdentifiers == null || !distributorProductIdentifiers.Any())
            {
                return new List<DistributorProductModel>();
            }

            var distributorProducts = new List<DistributorProductModel>();

            var groups = distributorProductIdentifiers.GroupBy(i => i.DistributorId);
            foreach (var group in groups)
            {
                // to avoid errors with Maximum URL size
                var chunks = Chunker.ChunkBy(group.Select(i => i.Id), 400);
                foreach (var chunk in chunks)
                {
                    var response = await this.distributorProductReader.HandleAsync(new DistributorProductGetAllQuery { DistributorId = group.Key, Ids = chunk }, cancellationToken).ConfigureAwait(false);
                    if (response.Items != null && response.Items.Any())
                    {
                        distributorProducts.AddRange(response.Items);
                    }

                    while (response.ContinuationToken != null)
                    {
                        response = await this.distributorProductReader.HandleAsync(new DistributorProductGetAllQuery { DistributorId = group.Key, Ids = chunk, PageParameters = new PageParametersModel { ContinuationToken = response.ContinuationToken } }, cancellationToken).ConfigureAwait(false);
                        if (response.Items != null && response.Items.Any())
                        {
                            distributorProducts.AddRange(response.Items);
                        }
                    }
                }
            }

            return distributorProducts;
        }

        /// <summary>
        /// Removes duplicate ids again before chunking, so each distributor is requested once even
        /// if the caller passed repeats. Null or empty input returns an empty list without any
        /// reader call.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllDistributorsAsync(IEnumerable<string> distributorIds, CancellationToken cancellationToken = default)
        {
            if (distributorIds == null || !distributorIds.Any())
            {
                return new List<DistributorModel>();
            }

            distributorIds = distributorIds.Distinct().ToList();

            var distributors = new List<DistributorModel>();

            // to avoid errors with Maximum URL size
            var chunks = Chunker.ChunkBy(distributorIds, 400);
            foreach (var chunk in chunks)
            {
                var response = await this.distributorReader.HandleAsync(new DistributorGetAllQuery { Ids = chunk }, cancellationToken).ConfigureAwait(false);
                if (response.Items != null && response.Items.Any())
                {
                    distributors.AddRange(response.Items);
                }

                while (response.ContinuationToken != null)
                {
                    response = await this.distributorReader.HandleAsync(new DistributorGetAllQuery { Ids = chunk, PageParameters = new PageParametersModel { ContinuationToken = response.ContinuationToken } }, cancellationToken).ConfigureAwait(false);
                    if (response.Items != null && response.Items.Any())
                    {
                        distributors.AddRange(response.Items);
                    }
                }
            }

            return distributors;
        }

        /// <summary>
        /// Loads every vector matching the query by reusing the passed query object. For each id
        /// chunk it overwrites ItemIds and PageParameters, so after the call the caller's query
        /// holds the last chunk and page settings.
        /// </summary>
        private async Task<IEnumerable<VectorModel>> GetAllAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var items = new List<VectorModel>();

            // The single null entry makes the loop run once with no ItemIds filter when the query
            // has no ids. Otherwise the ids are passed to Chunker.ChunkBy with 200.
            IEnumerable<IEnumerable<string>> itemIdsChunks = new List<IEnumerable<string>> { null };
            if (query.ItemIds != null && query.ItemIds.Any())
            {
                // to avoid errors with Maximum URL size
                itemIdsChunks = Chunker.ChunkBy(query.ItemIds, 200);
            }

            foreach (var itemIdsChunk in itemIdsChunks)
            {
                string continuationToken = null;
                do
                {
                    // Each request asks for up to 1000 vectors; the first request of a chunk sends
                    // a null token.
                    query.PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                    query.ItemIds = itemIdsChunk;
                    var response = await this.vectorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    if (response.Items != null && response.Items.Any())
                    {
                        items.AddRange(response.Items);
                    }

                    // A null token ends the current chunk, and the next chunk starts again with a
                    // null token.
                    if (response.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = response.ContinuationToken;
                }
                while (true);
            }

            return items;
        }
    }
}
