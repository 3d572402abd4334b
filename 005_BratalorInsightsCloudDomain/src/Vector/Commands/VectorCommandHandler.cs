/*
 * Handles three vector commands: create a vector between two items, delete a vector, and replace
 * the whole set of links for one item. Item ids are parsed into distributor product or virtual
 * item identifiers, and each is looked up through the matching reader before any link is written.
 * A vector id is the two item ids in ordinal order joined by "..", so a pair maps to the same id
 * whichever way round it is given. After links change, each affected virtual item has its
 * IsVectored flag set or recomputed from the vectors that still reference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Aggregate;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using DomainChunker = ZettaVision.CloudCore.Domain.Chunker;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands
{
    public class VectorCommandHandler : IVectorCommandHandler
    {
        /// <summary>
        /// The vector query handler reads existing links, the two readers check that items exist,
        /// and the virtual item repository loads and updates virtual items to change their
        /// IsVectored flag.
        /// </summary>
        private readonly IVectorRepository vectorRepository;
        private readonly IVectorQueryHandler vectorQueryHandler;
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IVirtualItemReader virtualItemReader;
        private readonly IVirtualItemRepository virtualItemRepository;

        public VectorCommandHandler(
            IVectorRepository vectorRepository,
            IVectorQueryHandler vectorQueryHandler,
            IDistributorProductReader distributorProductReader,
            IVirtualItemReader virtualItemReader, 
            IVirtualItemRepository virtualItemRepository)
        {
            this.vectorRepository = vectorRepository;
            this.vectorQueryHandler = vectorQueryHandler;
            this.distributorProductReader = distributorProductReader;
            this.virtualItemReader = virtualItemReader;
            this.virtualItemRepository = virtualItemRepository;
        }

        #region Crud Interface

        /// <summary>
        /// Creates one vector. Unless the request says its items were already checked, each item id
        /// is looked up one at a time. The lookup result is discarded, so only the lookup itself
        /// matters. The request is sorted in place, so the caller's request object can come back
        /// with its two ids swapped.
        /// </summary>
        public async Task<VectorModel> HandleAsync(VectorCommand<VectorCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!command.Request.ItemValidationCompleted)
            {
                await this.ValidateItemIdAsync(command.Request.Item1Id, cancellationToken).ConfigureAwait(false);
                await this.ValidateItemIdAsync(command.Request.Item2Id, cancellationToken).ConfigureAwait(false);
            }

            // Sorting before the id is built makes "b"/"a" and "a"/"b" the same vector, with id
            // "a..b".
            VectorCommandHandler.SortItemIds(command.Request);

            // This overwrites the identifier, so any id the caller set on the command is ignored.
            command.Identifier.Id = $"{command.Request.Item1Id}..{command.Request.Item2Id}";
            var vectorAggregate = new VectorAggregate(command.Identifier, command.Request);

            return await this.vectorRepository.InsertAsync(vectorAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes by the identifier exactly as given, so the caller must supply the sorted "x..y"
        /// id.
        /// </summary>
        public async Task HandleAsync(VectorCommand<VectorRemoveRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.vectorRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Swaps the two ids in place only when Item1Id sorts after Item2Id by ordinal comparison;
        /// equal ids are left as they are. The comparison is ordinal, so "B" sorts before "a",
        /// because upper-case letters come first.
        /// </summary>
        private static void SortItemIds(VectorCreateRequest createRequest)
        {
            if (String.CompareOrdinal(createRequest.Item1Id, createRequest.Item2Id) > 0)
            {
                var item1Id = createRequest.Item1Id;
                var item2Id = createRequest.Item2Id;

                createRequest.Item1Id = item2Id;
                createRequest.Item2Id = item1Id;
            }
        }

        /// <summary>
        /// Parses the id and runs one lookup by id on the reader for that identifier type; the
        /// result is not used. Any other parsed type throws InvalidOperationException.
        /// </summary>
        private async Task ValidateItemIdAsync(string requestItemId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var itemTyped = VectorItemIdParser.Parse(requestItemId);

            if (itemTyped is DistributorProductIdentifier distributorProductIdentifier)
            {
                await this.distributorProductReader.HandleAsync(new DistributorProductGetByIdQuery
                {
                    DistributorId = distributorProductIdentifier.DistributorId,
                    Id = distributorProductIdentifier.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            else if (itemTyped is VirtualItemIdentifier virtualItemIdentifier)
            {
                await this.virtualItemReader.HandleAsync(new VirtualItemGetByIdQuery()
                {
                    Id = virtualItemIdentifier.Id
                }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                throw new InvalidOperationException($"Unknown Vector Type {itemTyped.GetType().Name}");
            }
        }
        /// <summary>
        /// Checks many item ids together. Ids are grouped by the simple type name of their parsed
        /// identifier, and each group goes to the batched check for that type. Each id is parsed
        /// twice, once to group it and once to cast it. A null or empty input returns at once.
        /// </summary>
        private async Task ValidateVectorIdsAsync(IEnumerable<string> vectorIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (vectorIds == null || !vectorIds.Any())
            {
                return;
            }

            // The key is the type's simple name, which the switch below matches with nameof.
            var sortedVectorIds = vectorIds.GroupBy(v => VectorItemIdParser.Parse(v).GetType().Name);

            foreach (var group in sortedVectorIds)
            {
                switch (group.Key)
                {
                    case nameof(DistributorProductIdentifier):
                        await this.ValidateDistributorProductIdsAsync(
                            group.Select(v => (DistributorProductIdentifier)VectorItemIdParser.Parse(v)).ToList(), cancellationToken)
                            .ConfigureAwait(false);
                        break;
                    case nameof(VirtualItemIdentifier):
                        await this.ValidateVirtualItemIdsAsync(
                            group.Select(v => (VirtualItemIdentifier)VectorItemIdParser.Parse(v)).ToList(), cancellationToken)
                            .ConfigureAwait(false);
                        break;
                    default:
                        throw new InvalidOperationException($"Unknown type for Vector Item {group.Key}");
                }
            }
        }

        /// <summary>
        /// Passes the ids to DomainChunker.ChunkBy with 100 and checks each resulting chunk
        /// separately. Each chunk is queried page by page, up to 1000 items per page, and the query
        /// follows the continuation token until it is null. The returned ids are collected, and
        /// ObjectNotFoundException is thrown for the first id in the chunk that did not come back.
        /// A failure stops the whole check before any later chunk is queried.
        /// </summary>
        private async Task ValidateVirtualItemIdsAsync(IEnumerable<VirtualItemIdentifier> identifiers, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (identifiers == null || !identifiers.Any())
            {
                return;
            }

            var chunkeds = DomainChunker.ChunkBy(identifiers.Select(i => i.Id).ToList(), 100);

            foreach (var chunk in chunkeds)
            {
                string continuationToken = null;
                // The found set is created fresh for each chunk, so a chunk is checked only
                // against the results of its own query.
                var foundIds = new HashSet<string>();

                // The first request always goes out with a null token, and the loop ends when the
                // reader returns no token.
                do
                {
                    var virtualItems = await this.virtualItemReader.HandleAsync(new VirtualItemGetAllQuery()
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel()
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }, cancellationToken).ConfigureAwait(false);
                    
                    if (virtualItems.Items != null && virtualItems.Items.Any())
                    {
                        foundIds.UnionWith(virtualItems.Items.Select(i => i.Id));
                    }

                    continuationToken = virtualItems.ContinuationToken;
                } while (continuationToken != null);

                // Membership is tested only after every page has been read, because a matching
                // item may arrive on any page.
                foreach (var id in chunk)
                {
                    if (!foundIds.Contains(id))
                    {
                        throw new ObjectNotFoundException($"Virtual Item {id} not found");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same chunk-and-page check as the virtual item method. The ids are first grouped
        /// by DistributorId, because each query is scoped to a single distributor. The error
        /// message names a missing id as "distributor.id".
        /// </summary>
        private async Task ValidateDistributorProductIdsAsync(IEnumerable<DistributorProductIdentifier> identifiers,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (identifiers == null || !identifiers.Any())
            {
                return;
            }

            var groupedIds = identifiers.GroupBy(i => i.DistributorId);
            foreach (var group in groupedIds)
            {
                var chunkeds = DomainChunker.ChunkBy(group.Select(i => i.Id).ToList(), 100);
                foreach (var chunk in chunkeds)
                {
                    string continuationToken = null;
                    var foundIds = new HashSet<string>();
                    do
                    {
                        var distributorProducts = await this.distributorProductReader.HandleAsync(new DistributorProductGetAllQuery()
                        {
                            DistributorId = group.Key,
                            Ids = chunk,
                            PageParameters = new PageParametersModel()
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 1000
                            }
                        }, cancellationToken).ConfigureAwait(false);

                        if (distributorProducts.Items != null && distributorProducts.Items.Any())
                        {
                            foundIds.UnionWith(distributorProducts.Items.Select(i => i.Id));
                        }

                        continuationToken = distributorProducts.ContinuationToken;
                    } while (continuationToken != null);

                    foreach (var id in chunk)
                    {
                        if (!foundIds.Contains(id))
                        {
                            throw new ObjectNotFoundException($"Distributor Product {group.Key}.{id} not found");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the stored links of ItemId match ItemIds exactly. It loads all current vectors for
        /// ItemId without paging, maps each one to an item id with GetVectorItemId, creates links
        /// for ids found only in the request, and deletes links for ids found only in the store.
        /// For example, current {B, C} and requested {C, D} give added {D} and removed {B}, and C
        /// is left alone.
        /// </summary>
        public async Task HandleAsync(VectorCommand<VectorChangeVectorItemsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ItemId is checked for presence and existence before anything is read or written.
            RequiredStringValidator.Validate(command.Request.ItemId, nameof(VectorChangeVectorItemsRequest.ItemId));
            await this.ValidateItemIdAsync(command.Request.ItemId, cancellationToken).ConfigureAwait(false);
            var existing = await this.vectorQueryHandler.HandleAsync(new VectorGetAllQuery()
            {
                ItemId = command.Request.ItemId,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            // existingIds stays null when the query returns no Items list, and the set code below
            // treats that as empty.
            var existingIds = existing.Items?.Select(v =>
                    VectorItemIdParser.GetVectorItemId(command.Request.ItemId, v))
                .ToList();
            // The self-link, empty-entry and duplicate checks all throw before any write happens.
            if (command.Request.ItemIds != null && command.Request.ItemIds.Any())
            {
                if (command.Request.ItemIds.Any(i => i == command.Request.ItemId))
                {
                    throw new InvalidOperationException($"Cannot create a vector than vectors an item to itself {command.Request.ItemId}");
                }

                if (command.Request.ItemIds.Any(String.IsNullOrEmpty))
                {
                    throw new InvalidOperationException("ItemIds entries cannot be empty");
                }

                // Comparing the distinct count with the full count catches repeats: ["a","a"]
                // gives 1 against 2 and throws.
                if (command.Request.ItemIds.Distinct().Count() != command.Request.ItemIds.Count())
                {
                    throw new InvalidOperationException("ItemIds must be unique");
                }
            }

            // addedIds starts as the requested set and removedIds as the current set. The
            // ExceptWith calls below cut each down to a difference. currentIds and newIds are
            // separate copies, so the two subtractions don't affect each other.
            var addedIds = command.Request.ItemIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.ItemIds);
            var currentIds = existingIds == null ? new HashSet<string>() : new HashSet<string>(existingIds);
            var removedIds = existingIds == null ? new HashSet<string>(): new HashSet<string>(existingIds);

            var newIds = command.Request.ItemIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.ItemIds);
            addedIds.ExceptWith(currentIds);
            removedIds.ExceptWith(newIds);

            // All added ids are validated in batches before any vector is created, so a missing id
            // stops the change before anything is added. Removals run only after all additions.
            if (addedIds.Any())
            {
                await this.ValidateVectorIdsAsync(addedIds, cancellationToken).ConfigureAwait(false);
                foreach (var addedId in addedIds)
                {
                    // ItemValidationCompleted is set so that create skips its single lookups. The
                    // batch check above covered the added id, and ItemId was checked at the start.
                    await this.HandleAsync(new VectorCommand<VectorCreateRequest>(new VectorIdentifier(), new VectorCreateRequest()
                    {
                        Item1Id = command.Request.ItemId,
                        Item2Id = addedId,
                        ItemValidationCompleted = true
                    }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

                    // A virtual item at the other end is set to true without a recount, since it
                    // now has at least one link.
                    var addedIdParsed = VectorItemIdParser.Parse(addedId);
                    if (addedIdParsed.GetType().Name == nameof(VirtualItemIdentifier))
                    {
                        var virtualItemIdentifier = (VirtualItemIdentifier)addedIdParsed;
                        await this.SetVirtualItemIsVectoredToTrueAsync(virtualItemIdentifier.Id, cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            if (removedIds.Any())
            {
                foreach (var addedId in removedIds)
                {
                    // A create request is built only so that SortItemIds can be reused. The delete
                    // id then has the same "x..y" form used at creation, so ItemId "b" and removed
                    // "a" give "a..b".
                    var vectorCreateRequest = new VectorCreateRequest()
                    {
                        Item1Id = command.Request.ItemId,
                        Item2Id = addedId
                    };
                    VectorCommandHandler.SortItemIds(vectorCreateRequest);
                    // The nested initializer sets Id on the command's existing Identifier object
                    // rather than replacing that object.
                    var request = new VectorCommand<VectorRemoveRequest>(new VectorIdentifier(), new VectorRemoveRequest(), command.CreatedByUserId)
                    {
                        Identifier =
                        {
                            Id = $"{vectorCreateRequest.Item1Id}..{vectorCreateRequest.Item2Id}"
                        }
                    };
                    await this.HandleAsync(request, cancellationToken).ConfigureAwait(false);

                    // A removed virtual item is recounted rather than set to false, because it may
                    // still be linked to other items.
                    var removedIdParsed = VectorItemIdParser.Parse(addedId);
                    if (removedIdParsed.GetType().Name == nameof(VirtualItemIdentifier))
                    {
                        var virtualItemIdentifier = (VirtualItemIdentifier)removedIdParsed;
                        await this.UpdateVirtualItemIsVectoredAsync(virtualItemIdentifier.Id, cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            // If ItemId is itself a virtual item, it is recounted last, since it may have gained
            // its first link or lost its last one.
            var parsedId = VectorItemIdParser.Parse(command.Request.ItemId);
            if (parsedId.GetType().Name == nameof(VirtualItemIdentifier))
            {
                var virtualItemIdentifier = (VirtualItemIdentifier)parsedId;
                await this.UpdateVirtualItemIsVectoredAsync(virtualItemIdentifier.Id, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Recomputes the flag from whether any vector still references the item, then loads the
        /// virtual item. It writes only when the stored flag differs, so an unchanged item causes
        /// no update. Unlike the set-to-true path, it does not check IsCollection.
        /// </summary>
        private async Task UpdateVirtualItemIsVectoredAsync(string virtualItemId,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(virtualItemId, nameof(virtualItemId));
            // The virtual item id is turned into its vector item form with VectorItemIdGenerator
            // before vectors are searched.
            var isVectored = await this.IsVectoredAsync(VectorItemIdGenerator.Generate(new VirtualItemIdentifier(virtualItemId)), cancellationToken).ConfigureAwait(false);
            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(new VirtualItemIdentifier(virtualItemId), cancellationToken).ConfigureAwait(false);

            if (aggregateWithMetadata.Aggregate.IsVectored == isVectored)
            {
                return;
            }

            var command = new VirtualItemChangeIsVectoredRequest()
            {
                IsVectored = isVectored
            };

            aggregateWithMetadata.Aggregate.Apply(command);
            await this.virtualItemRepository.UpdateAsync(aggregateWithMetadata, command, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks for vectors that contain this item, one per page, and returns true on the first
        /// page that has an item. While pages come back empty with a token, it keeps following the
        /// token, and it returns false once the token is null.
        /// </summary>
        private async Task<bool> IsVectoredAsync(string id, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(id, nameof(id));

            string continuationToken = null;
            do
            {
                var vectors = await vectorQueryHandler.HandleAsync(new VectorGetAllQuery()
                {
                    ItemId = id,
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    }
                }, cancellationToken).ConfigureAwait(false);
                if (vectors.Items != null && vectors.Items.Any())
                {
                    return true;
                }

                continuationToken = vectors.ContinuationToken;
            } while (continuationToken != null);

            return false;
        }

        /// <summary>
        /// Sets the flag to true without reading its current value. Items with IsCollection set are
        /// returned untouched.
        /// </summary>
        private async Task SetVirtualItemIsVectoredToTrueAsync(string virtualItemId, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(virtualItemId, nameof(virtualItemId));
            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(new VirtualItemIdentifier(virtualItemId), cancellationToken).ConfigureAwait(false);
            
            if (aggregateWithMetadata.Aggregate.IsCollection)
            {
                return;
            }

            var command = new VirtualItemChangeIsVectoredRequest()
            {
                IsVectored = true
            };

            aggregateWithMetadata.Aggregate.Apply(command);
            await this.virtualItemRepository.UpdateAsync(aggregateWithMetadata, command, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
