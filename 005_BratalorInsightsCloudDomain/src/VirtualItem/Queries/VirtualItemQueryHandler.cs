/*
 * Answers read queries about virtual items by combining a reader, a cache, translation lookups and
 * a property calculator in one handler. Many lookups run through the GetAll handler. It resolves a
 * special collection to its item id, reads the items, translates them in one batch when a
 * non-English language is given, and then adds calculated properties to each item. Single items
 * and the special collection list are cached under keys starting with "virtualitems.". Cached
 * items are stored untranslated, so each translated reply is made on a JSON copy. Several handlers
 * write values back into the query object they receive, so a caller's query may differ after the
 * call.
 */
using ZettaVision.CloudCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    /// <summary>
    /// Handler for processing virtual item queries.
    /// </summary>
    public class VirtualItemQueryHandler : IVirtualItemQueryHandler
    {
        private readonly IVectorQueryHandler vectorQueryHandler;
        private readonly IContraindicationQueryHandler contraindicationQueryHandler;
        /// <summary>
        /// Shared cache. It holds untranslated items under "virtualitems.{id}" and the special
        /// collection list under "virtualitems.specialcollections".
        /// </summary>
        private readonly ICache cache;
        private readonly IVirtualItemReader virtualItemReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IVirtualItemExcelWriter virtualItemExcelWriter;
        private readonly IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler;
        private readonly IVirtualItemSpecialCollectionReader virtualItemSpecialCollectionReader;
        private readonly IVirtualItemCollectionItemsCustomOrderRepository virtualItemCollectionItemsCustomOrderRepository;
        /// <summary>
        /// Built in the constructor from the description section option handler rather than
        /// injected. It adds calculated properties to items after they are read and translated.
        /// </summary>
        private readonly VirtualItemPropertyCalculator virtualItemPropertyCalculator;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualItemQueryHandler"/> class.
        /// </summary>
        public VirtualItemQueryHandler(
            IVirtualItemReader virtualItemReader,
            IAggregateEventReader aggregateEventReader,
            IVectorQueryHandler vectorQueryHandler,
            IContraindicationQueryHandler contraindicationQueryHandler,
            ICache cache,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader,
            IVirtualItemExcelWriter virtualItemExcelWriter,
            IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler,
            IVirtualItemSpecialCollectionReader virtualItemSpecialCollectionReader,
            IVirtualItemCollectionItemsCustomOrderRepository virtualItemCollectionItemsCustomOrderRepository)
        {
            this.vectorQueryHandler = vectorQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.cache = cache;
            this.virtualItemReader = virtualItemReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.virtualItemExcelWriter = virtualItemExcelWriter;
            this.virtualItemDescriptionSectionOptionQueryHandler = virtualItemDescriptionSectionOptionQueryHandler;
            this.virtualItemSpecialCollectionReader = virtualItemSpecialCollectionReader;
            this.virtualItemCollectionItemsCustomOrderRepository = virtualItemCollectionItemsCustomOrderRepository;
            this.virtualItemPropertyCalculator = new VirtualItemPropertyCalculator(virtualItemDescriptionSectionOptionQueryHandler);
        }

        /// <inheritdoc />
        public async Task<VirtualItemModel> HandleAsync(VirtualItemGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            var result = await virtualItemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Translation runs before the property calculator, and both get the query's language.
            // An empty language or "en" leaves the stored text as it is.
            await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            await virtualItemPropertyCalculator.AddPropertiesAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <inheritdoc />
        public async Task<VirtualItemModel> HandleAsync(VirtualItemGetByLegacyIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.LegacyId, nameof(query.LegacyId));
            string continuationToken = null;
            VirtualItemModel result = null;

            // Reads one item per page through the GetAll handler and follows continuation tokens
            // while pages carry no item. The first item found is returned, and any later matches
            // are never read.
            while (true)
            {
                // No Language is set, so the item keeps its stored untranslated text, though the
                // GetAll handler still adds calculated properties to it.
                var pagedResult = await HandleAsync(
                    new VirtualItemGetAllQuery
                    {
                        LegacyId = query.LegacyId,
                        PageParameters = new PageParametersModel
                        {
                            MaxItemCount = 1,
                            ContinuationToken = continuationToken
                        }
                    },
                    cancellationToken).ConfigureAwait(false);

                result = pagedResult.Items?.FirstOrDefault();

                // Stops on the first match or when no further page exists. For example, a first
                // page with no item and token t1, then a page holding X, returns X after two
                // reads.
                if (result != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }

            // Reaching the last page without an item raises ObjectNotFoundException instead of
            // returning null.
            if (result == null)
            {
                throw new ObjectNotFoundException($"VirtualItem with Legacy Id {query.LegacyId} not found");
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<VirtualItemModel> HandleAsync(VirtualItemGetByNameQuery query, CancellationToken cancellationToken = default)
        {
            // Same token-following scan as the legacy-id lookup, filtered by Name instead. If
            // several items share the name, whichever the reader returns first is used.
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));
            string continuationToken = null;
            VirtualItemModel result = null;

            while (true)
            {
                var pagedResult = await HandleAsync(
                    new VirtualItemGetAllQuery
                    {
                        Name = query.Name,
                        PageParameters = new PageParametersModel
                        {
                            MaxItemCount = 1,
                            ContinuationToken = continuationToken
                        }
                    },
                    cancellationToken).ConfigureAwait(false);

                result = pagedResult.Items?.FirstOrDefault();

                if (result != null || pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }

            if (result == null)
            {
                throw new ObjectNotFoundException($"VirtualItem with Name {query.Name} not found");
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VectorItemModel>> HandleAsync(VirtualItemGetVectorItemsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            // The vector side keys items by an id derived from the virtual item identifier. The
            // lookup is unpaged, so the matching vector items come back in a single response.
            var vectorResponse = await vectorQueryHandler.HandleAsync(
                new VectorGetItemsQuery
                {
                    Paged = false,
                    ItemId = VectorItemIdGenerator.Generate(new Commands.VirtualItemIdentifier(query.Id))
                },
                cancellationToken).ConfigureAwait(false);

            // A null Items list becomes an empty list, so this handler does not return null.
            return vectorResponse.Items ?? new List<VectorItemModel>();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<ContraindicationQuestionResultModel>> HandleAsync(VirtualItemGetContraindicationQuestionResultsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            // Question results are matched through a withheld item id derived from the virtual
            // item identifier, read unpaged.
            var contraindicationResponse = await contraindicationQueryHandler.HandleAsync(
                new ContraindicationGetContraindicationQuestionResultsQuery
                {
                    Paged = false,
                    WithheldItemId = ContraindicationItemIdGenerator.Generate(new Commands.VirtualItemIdentifier(query.Id))
                },
                cancellationToken).ConfigureAwait(false);

            return contraindicationResponse.Items ?? new List<ContraindicationQuestionResultModel>();
        }

        /// <inheritdoc />
        public async Task<VirtualItemDisplaySummaryModel> HandleAsync(VirtualItemGetDisplaySummaryFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            // Goes through the cache, so the store is read only when the cache lacks the entry.
            // Only the five display fields are copied into the summary.
            var virtualItem = await GetFromCacheAsync(query.Id, query.Language, cancellationToken).ConfigureAwait(false);

            return new VirtualItemDisplaySummaryModel
            {
                Id = virtualItem.Id,
                Image = virtualItem.Image,
                Name = virtualItem.Name,
                Description = virtualItem.Description,
                DescriptionSections = virtualItem.DescriptionSections
            };
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VirtualItemDisplaySummaryModel>> HandleAsync(VirtualItemGetAllDisplaySummaryFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // A null or empty Ids list returns an empty list without touching the cache.
            if (query.Ids == null || !query.Ids.Any())
            {
                return new List<VirtualItemDisplaySummaryModel>();
            }

            var virtualItems = new List<VirtualItemModel>();
            var idsNotInCache = new HashSet<string>();

            // Cached items are collected in the order of Ids, so a cached id listed twice appears
            // twice. Missing ids go into a set and are fetched only once.
            foreach (string id in query.Ids)
            {
                var virtualItem = cache.Get<VirtualItemModel>($"virtualitems.{id}");

                if (virtualItem == null)
                {
                    idsNotInCache.Add(id);
                }
                else
                {
                    virtualItems.Add(virtualItem);
                }
            }

            // All cache misses are read in one unpaged query without a language, so what gets
            // cached is untranslated. Ids that match no item are simply absent from the reply.
            if (idsNotInCache.Any())
            {
                var result = await HandleAsync(
                    new VirtualItemGetAllQuery
                    {
                        Ids = idsNotInCache,
                        Paged = false
                    }).ConfigureAwait(false);

                // Fetched items are appended after the cached ones, so the reply does not follow
                // the order of query.Ids. For example, Ids [a, b, c] with only b cached gives b
                // first, then a and c in reader order.
                foreach (var virtualItem in result.Items)
                {
                    cache.Add($"virtualitems.{virtualItem.Id}", virtualItem);
                    virtualItems.Add(virtualItem);
                }
            }

            // When nothing was cached and the store returned nothing, an empty list is returned
            // before any copying.
            if (!virtualItems.Any())
            {
                return new List<VirtualItemDisplaySummaryModel>();
            }

            // Translation runs on copies made by a JSON round trip, so the cached items keep their
            // source text.
            if (!string.IsNullOrEmpty(query.Language) && query.Language != "en")
            {
                virtualItems = JsonConvert.DeserializeObject<List<VirtualItemModel>>(JsonConvert.SerializeObject(virtualItems));
            }

            // Each item gets its own translation lookup here, unlike the batched lookup in the
            // GetAll handler. An empty language or "en" makes each call return at once.
            foreach (var virtualItem in virtualItems)
            {
                await ApplyTranslationsAsync(virtualItem, query.Language, cancellationToken).ConfigureAwait(false);
            }

            // The summary keeps the same five display fields as the single-item display summary.
            return virtualItems.Select(v => new VirtualItemDisplaySummaryModel
            {
                Id = v.Id,
                Image = v.Image,
                Name = v.Name,
                Description = v.Description,
                DescriptionSections = v.DescriptionSections
            }).ToList();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VirtualItemSpecialCollectionModel>> HandleAsync(VirtualItemGetAllSpecialCollectionsQuery query, CancellationToken cancellationToken = default)
        {
            // The whole special collection list is cached under one fixed key. Every special
            // collection resolution in this handler reads that shared list.
            var result = await cache
                .GetOrAddAsync("virtualitems.specialcollections", () => virtualItemSpecialCollectionReader.GetAllAsync(cancellationToken))
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Returns the item for id, translated to the given language, without changing the instance
        /// held in the cache.
        /// </summary>
        private async Task<VirtualItemModel> GetFromCacheAsync(string id, string language, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(id, nameof(id));
            // An item is cached without a language, and the translation is applied to a copy made
            // by a JSON round trip, so the cached item keeps its source text.
            var result = await cache.GetOrAddAsync($"virtualitems.{id}", () => HandleAsync(new VirtualItemGetByIdQuery { Id = id }, cancellationToken)).ConfigureAwait(false);
            // The copy is skipped for an empty language or "en", because ApplyTranslationsAsync
            // returns without changing the item, so the cached instance itself is returned.
            if (!string.IsNullOrEmpty(language) && language != "en")
            {
                result = JsonConvert.DeserializeObject<VirtualItemModel>(JsonConvert.SerializeObject(result));
            }
            await ApplyTranslationsAsync(result, language, cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VirtualItemModel>> HandleAsync(VirtualItemGetCollectionItemsFullQuery query, CancellationToken cancellationToken = default)
        {
            // SpecialCollection and Id cannot both be set. The special collection's VirtualItemId
            // is written into query.Id, which changes the caller's query object.
            if (query.SpecialCollection.HasValue)
            {
                if (!string.IsNullOrEmpty(query.Id))
                {
                    throw new InvalidOperationException("Cannot use SpecialCollection with Id");
                }

                var specialCollections = await HandleAsync(
                    new VirtualItemGetAllSpecialCollectionsQuery()).ConfigureAwait(false);

                // SingleOrDefault throws if two special collections have the same kind. A kind
                // that is not found becomes ObjectNotFoundException.
                var specialCollection = specialCollections?.SingleOrDefault(c => c.SpecialCollection == query.SpecialCollection.Value);
                if (specialCollection == null)
                {
                    throw new ObjectNotFoundException($"Special Collection {query.SpecialCollection.Value} not found");
                }

                query.Id = specialCollection.VirtualItemId;
            }

            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            var result = await GetCollectionItemsAsync(query.Id, query.Language, cancellationToken).ConfigureAwait(false);
            // Items stay in reader order unless the collection has a custom order. A null result
            // becomes an empty list.
            return result ?? new List<VirtualItemModel>();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VirtualItemSummaryModel>> HandleAsync(VirtualItemGetCollectionItemsQuery query, CancellationToken cancellationToken = default)
        {
            // Same special collection resolution as the full-item query, but this one returns
            // summaries sorted by name.
            if (query.SpecialCollection.HasValue)
            {
                if (!string.IsNullOrEmpty(query.Id))
                {
                    throw new InvalidOperationException("Cannot use SpecialCollection with Id");
                }

                var specialCollections = await HandleAsync(
                    new VirtualItemGetAllSpecialCollectionsQuery()).ConfigureAwait(false);

                var specialCollection = specialCollections?.SingleOrDefault(c => c.SpecialCollection == query.SpecialCollection.Value);
                if (specialCollection == null)
                {
                    throw new ObjectNotFoundException($"Special Collection {query.SpecialCollection.Value} not found");
                }

                query.Id = specialCollection.VirtualItemId;
            }

            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            var result = await GetCollectionItemSummariesAsync(query.Id, query.Language, cancellationToken).ConfigureAwait(false);
            return result ?? new List<VirtualItemSummaryModel>();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<VirtualItemSummaryModel>> HandleAsync(VirtualItemGetCollectionsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            // Loads the item itself, then builds name-sorted summaries of every collection listed
            // in its CollectionIds. An item with null or empty CollectionIds gives an empty list.
            var virtualItem = await HandleAsync(new VirtualItemGetByIdQuery { Id = query.Id }, cancellationToken).ConfigureAwait(false);

            var result = await GetCollectionSummariesAsync(virtualItem.CollectionIds, query.Language, cancellationToken).ConfigureAwait(false);
            return result ?? new List<VirtualItemSummaryModel>();
        }

        /// <inheritdoc />
        public async Task<PagedResult<VirtualItemSummaryModel>> HandleAsync(VirtualItemGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            // Runs the inner GetAll query unchanged, so its paging, filters and language apply.
            // Each item is then mapped to a summary; the continuation token passes through, and a
            // null Items list stays null.
            var virtualItems = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            var result = new PagedResult<VirtualItemSummaryModel>
            {
                ContinuationToken = virtualItems.ContinuationToken,
                Items = virtualItems.Items?.Select(Map).ToList()
            };

            return result;
        }

        /// <summary>
        /// Copies only the listing fields. Archived on the model becomes IsArchived on the summary.
        /// </summary>
        private static VirtualItemSummaryModel Map(VirtualItemModel model)
        {
            var result = new VirtualItemSummaryModel()
            {
                Id = model.Id,
                Name = model.Name,
                IsCollection = model.IsCollection,
                IsCollectionItem = model.IsCollectionItem,
                IsVectored = model.IsVectored,
                IsArchived = model.Archived,
            };

            return result;
        }

        private async Task<IEnumerable<VirtualItemSummaryModel>> GetCollectionSummariesAsync(IEnumerable<string> ids, string language, CancellationToken cancellationToken = default)
        {
            if (ids == null || !ids.Any())
            {
                return new List<VirtualItemSummaryModel>();
            }

            var collected = new List<VirtualItemModel>();

            // Reads all listed ids in one unpaged query with the caller's language, so names are
            // already translated when the sort below runs.
            var items = await HandleAsync(new VirtualItemGetAllQuery
            {
                Ids = ids,
                Language = language,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            collected.AddRange(items.Items);

            // Sorting comes after translation, so a non-English request is ordered by translated
            // names.
            var result = collected
                .Select(Map)
                .OrderBy(i => i.Name)
                .ToList();

            return result;
        }

        private async Task<IEnumerable<VirtualItemModel>> GetCollectionItemsAsync(string collectionId, string language, CancellationToken cancellationToken = default)
        {
            // The collection item is loaded, without a language, to read
            // CollectionItemsHaveCustomOrder.
            var collection = await HandleAsync(
                new VirtualItemGetByIdQuery
                {
                    Id = collectionId
                }).ConfigureAwait(false);

            var collected = new List<VirtualItemModel>();

            // Members are read unpaged, with CollectionIds set to this single collection id.
            var query = new VirtualItemGetAllQuery
            {
                CollectionIds = new string[] { collectionId },
                Language = language,
                Paged = false
            };

            var items = await HandleAsync(query, cancellationToken).ConfigureAwait(false);
            collected.AddRange(items.Items);

            // Without a custom order the items stay in reader order. With one, ids in the stored
            // order come first and the rest follow.
            if (collection.CollectionItemsHaveCustomOrder && collected != null && collected.Any())
            {
                var customOrderIds = await virtualItemCollectionItemsCustomOrderRepository.GetAsync(new Commands.VirtualItemIdentifier(collectionId)).ConfigureAwait(false);
                collected = ApplyCustomOrderToCollectionItems(collected, customOrderIds);
            }

            return collected;
        }

        /// <summary>
        /// Unlike the full-item version, summaries are sorted by name before the custom order is
        /// laid over them. Items missing from the stored order therefore trail in name order.
        /// </summary>
        private async Task<IEnumerable<VirtualItemSummaryModel>> GetCollectionItemSummariesAsync(string collectionId, string language, CancellationToken cancellationToken = default)
        {
            var collection = await HandleAsync(
                new VirtualItemGetByIdQuery
                {
                    Id = collectionId
                }).ConfigureAwait(false);

            var collected = new List<VirtualItemModel>();

            var items = await HandleAsync(new VirtualItemGetAllQuery
            {
                CollectionIds = new string[] { collectionId },
                Language = language,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            collected.AddRange(items.Items);

            var summaries = collected
                .Select(Map)
                .OrderBy(i => i.Name)
                .ToList();

            if (collection.CollectionItemsHaveCustomOrder && summaries != null && summaries.Any())
            {
                var customOrderIds = await virtualItemCollectionItemsCustomOrderRepository.GetAsync(new Commands.VirtualItemIdentifier(collectionId)).ConfigureAwait(false);
                summaries = ApplyCustomOrderToCollectionItems(summaries, customOrderIds);
            }

            // An empty result comes back as null, and the public handler turns it into an empty
            // list.
            return summaries != null && summaries.Any() ? summaries : null;
        }

        /// <summary>
        /// Puts the items named in customOrderIds first, in that order, then the rest in their
        /// incoming order. Ids not in the list and repeated ids in the order are skipped. For
        /// example, items A(3), B(1), C(2) with order [2, 9, 2, 3] give C, A, B.
        /// </summary>
        private List<VirtualItemSummaryModel> ApplyCustomOrderToCollectionItems(List<VirtualItemSummaryModel> summaries, IEnumerable<string> customOrderIds)
        {
            // Empty or null input returns null, not an empty list.
            if (summaries == null || !summaries.Any())
            {
                return null;
            }

            // With no stored order, the list is returned exactly as it came in.
            if (customOrderIds == null || !customOrderIds.Any())
            {
                return summaries;
            }

            // Ids must be unique within the list, because ToDictionary throws on a repeated key.
            var summaryDictionary = summaries.ToDictionary(o => o.Id);
            var result = new List<VirtualItemSummaryModel>();
            var processedIds = new HashSet<string>();

            foreach (var id in customOrderIds)
            {
                if (!processedIds.Contains(id) && summaryDictionary.ContainsKey(id))
                {
                    result.Add(summaryDictionary[id]);
                    processedIds.Add(id);
                }
            }

            // Items the stored order did not mention keep their incoming order, so in the summary
            // case they stay name-sorted.
            foreach (var summary in summaries)
            {
                if (!processedIds.Contains(summary.Id))
                {
                    result.Add(summary);
                    processedIds.Add(summary.Id);
                }
            }

            return result;
        }

        /// <summary>
        /// Same ordering rules as the summary overload, applied to full item models that arrive in
        /// reader order.
        /// </summary>
        private List<VirtualItemModel> ApplyCustomOrderToCollectionItems(List<VirtualItemModel> list, IEnumerable<string> customOrderIds)
        {
            if (list == null || !list.Any())
            {
                return null;
            }

            if (customOrderIds == null || !customOrderIds.Any())
            {
                return list;
            }

            var itemDictionary = list.ToDictionary(o => o.Id);
            var result = new List<VirtualItemModel>();
            var processedIds = new HashSet<string>();

            foreach (var id in customOrderIds)
            {
                if (!processedIds.Contains(id) && itemDictionary.ContainsKey(id))
                {
                    result.Add(itemDictionary[id]);
                    processedIds.Add(id);
                }
            }

            foreach (var item in list)
            {
                if (!processedIds.Contains(item.Id))
                {
                    result.Add(item);
                    processedIds.Add(item.Id);
                }
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<PagedResult<VirtualItemModel>> HandleAsync(VirtualItemGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // SpecialCollection and SpecialCollectionId cannot both be set. The resolved item id
            // is written into query.SpecialCollectionId before the read.
            if (query.SpecialCollection.HasValue)
            {
                if (!string.IsNullOrEmpty(query.SpecialCollectionId))
                {
                    throw new InvalidOperationException("Cannot use SpecialCollection with SpecialCollectionId");
                }

                var specialCollections = await HandleAsync(
                    new VirtualItemGetAllSpecialCollectionsQuery()).ConfigureAwait(false);

                var specialCollection = specialCollections?.SingleOrDefault(c => c.SpecialCollection == query.SpecialCollection.Value);
                if (specialCollection == null)
                {
                    throw new ObjectNotFoundException($"Special Collection {query.SpecialCollection.Value} not found");
                }

                query.SpecialCollectionId = specialCollection.VirtualItemId;
            }

            PagedResult<VirtualItemModel> result;
            // A paged query goes straight to the reader with its own page parameters. An unpaged
            // one is read to the end by GetAllAsync and returned with a null continuation token.
            if (query.Paged)
            {
                result = await virtualItemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var unpagedItems = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                result = new PagedResult<VirtualItemModel>()
                {
                    ContinuationToken = null,
                    Items = unpagedItems ?? new List<VirtualItemModel>()
                };
            }

            // All items share one batched translation lookup, which happens before the calculated
            // properties are added.
            await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);

            // An empty result returns here and skips the property calculator.
            if(result.Items == null || !result.Items.Any())
            {
                return result;
            }

            // Properties are added one item at a time, and each call is awaited before the next
            // starts.
            foreach (var i in result.Items)
            {
                await virtualItemPropertyCalculator.AddPropertiesAsync(i, query.Language, cancellationToken).ConfigureAwait(false);

            }

            return result;
        }

        /// <inheritdoc />
        public async Task<byte[]> HandleAsync(VirtualItemGetExcelFileQuery query, CancellationToken cancellationToken = default)
        {
            // Only the inner query is used. A null query or null inner query raises
            // ArgumentNullException.
            if (query?.Query == null)
            {
                throw new ArgumentNullException(nameof(query.Query));
            }

            // The export always covers every match, untranslated, whatever paging or language the
            // caller set.
            query.Query.Paged = false;
            query.Query.PageParameters = null;
            query.Query.Language = null;

            var metadata = new List<MetadataItemModel>();
            // Metadata is captured before GetAllAsync runs, because that method rewrites Paged,
            // PageParameters and the id lists on this same query object. Every non-null public
            // property becomes a row; for example, Paged always appears as False, since a bool is
            // never null.
            var properties = new List<PropertyInfo>(query.Query.GetType().GetProperties());
            foreach (var p in properties)
            {
                var value = p.GetValue(query.Query, null);
                if (value != null)
                {
                    metadata.Add(new MetadataItemModel(p.Name, value));
                }
            }

            var items = await GetAllAsync(query.Query, cancellationToken).ConfigureAwait(false);

            // Run Date and Count are inserted at the top, ahead of the filter rows. Count is the
            // number of exported items.
            metadata.Insert(0, new MetadataItemModel("Run Date", DateTime.UtcNow));
            metadata.Insert(1, new MetadataItemModel("Count", items != null ? items.Count() : 0));

            return virtualItemExcelWriter.GetFileAsBytes(items, metadata);
        }

        /// <inheritdoc />
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(VirtualItemGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            // The event reader gets a delegate that reads the item straight from the reader,
            // skipping translation and calculated properties. It also gets the query's ordering
            // and page parameters.
            return await aggregateEventReader.GetAllAsync(() => virtualItemReader.HandleAsync(new VirtualItemGetByIdQuery
            {
                Id = query.Id
            }, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(VirtualItemGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            // Reads the plain event page first, then passes it with the administrator reader to
            // the account reader, which builds the detailed models.
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await accountReader.GetAllWithDetailsAsync(administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads every matching item by paging the reader 1000 items at a time. Ids are split with
        /// ChunkBy(400) and CollectionIds with ChunkBy(100). A null or empty list becomes a single
        /// null batch, so the loop still runs once without that filter. The query's Paged,
        /// PageParameters, Ids or CollectionIds are overwritten along the way.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetAllAsync(VirtualItemGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = new List<VirtualItemModel>();
            var idHashSet = new HashSet<string>();
            var idBatches = query.Ids == null || !query.Ids.Any()
                ? new List<IEnumerable<string>>() { null }
                : query.Ids.ChunkBy(400);

            var collectionIdBatches = query.CollectionIds == null || !query.CollectionIds.Any()
                ? new List<IEnumerable<string>>() { null }
                : query.CollectionIds.ChunkBy(100);

            // Only one of the two lists may yield more than one batch, because each pass sends a
            // single batch of one list while the other list stays whole.
            if (collectionIdBatches.Count() > 1 && idBatches.Count() > 1)
            {
                throw new InvalidOperationException("More than 400 ids and more than 100 CollectionIds cannot be matched at once");
            }

            // An item in collections that fall into different batches can be returned by more than
            // one pass, so results here are kept once per Id.
            if (collectionIdBatches.Count() > 1)
            {
                // This means that CollectionIds have more than 100 ids in it
                foreach (var batch in collectionIdBatches)
                {
                    // Paging is forced on so the reader returns continuation tokens for this loop
                    // to follow.
                    query.Paged = true;
                    query.CollectionIds = batch;
                    string continuationToken = null;

                    while (true)
                    {
                        query.PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        };

                        var response = await virtualItemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                        if (response.Items != null && response.Items.Any())
                        {
                            foreach (var item in response.Items)
                            {
                                if (!idHashSet.Contains(item.Id))
                                {
                                    result.Add(item);
                                    idHashSet.Add(item.Id);
                                }
                            }
                        }

                        // A null token marks the last page of the current batch.
                        if (response.ContinuationToken == null)
                        {
                            break;
                        }

                        continuationToken = response.ContinuationToken;
                    }
                }
            }
            else
            {
                // This path also handles a query with no Ids: it runs once with a null batch, and
                // any CollectionIds that fit in one batch stay on the query.
                foreach (var batch in idBatches)
                {
                    query.Paged = true;
                    query.Ids = batch;
                    string continuationToken = null;

                    while (true)
                    {
                        query.PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        };

                        var response = await virtualItemReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                        if (response.Items != null && response.Items.Any())
                        {
                            result.AddRange(response.Items);
                        }

                        if (response.ContinuationToken == null)
                        {
                            break;
                        }

                        continuationToken = response.ContinuationToken;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces Name, Description and each description section's text with the translations
        /// found for the language. Any key without a translation keeps its stored text.
        /// </summary>
        private async Task ApplyTranslationsAsync(VirtualItemModel virtualItem, string language, CancellationToken cancellationToken = default)
        {

            // A null item, an empty language or "en" leaves the item unchanged, and no lookup is
            // made.
            if (virtualItem == null || string.IsNullOrEmpty(language))
            {
                return;
            }

            if (language == "en")
            {
                return;
            }

            await languageQueryHandler.HandleAsync(new Language.Queries.LanguageGetByIdQuery
            {
                Id = language
            }, cancellationToken).ConfigureAwait(false);

            var translationIds = new List<string>();
            // Keys come from EnglishTextIdCalculator: one for the name, one for the description
            // and one per section id. All of them go into a single lookup.
            var nameKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemNameId(virtualItem);
            var descriptionKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionId(virtualItem);

            translationIds.Add(nameKey);
            translationIds.Add(descriptionKey);
            

            if (virtualItem.DescriptionSections != null && virtualItem.DescriptionSections.Any())
            {
                foreach (var d in virtualItem.DescriptionSections)
                {
                    var textId = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(virtualItem, d.Id);
                    translationIds.Add(textId);
                }
            }

            // Results are keyed by their Id, so two results with the same Id would make
            // ToDictionary throw.
            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false)).ToDictionary(t => t.Id, t => t.Text);
            if (translations.ContainsKey(nameKey))
            {
                virtualItem.Name = translations[nameKey];
            }

            if (translations.ContainsKey(descriptionKey))
            {
                virtualItem.Description = translations[descriptionKey];
            }

            // Section keys are recomputed from the same item and section id, so they match the
            // keys requested above.
            if (virtualItem.DescriptionSections != null && virtualItem.DescriptionSections.Any())
            {
                foreach (var d in virtualItem.DescriptionSections)
                {
                    var textId = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(virtualItem, d.Id);
                    if (translations.ContainsKey(textId))
                    {
                        d.Text = translations[textId];
                    }
                }
            }
        }

        /// <summary>
        /// Batched form for a set of items. The keys for all items go into one translation lookup,
        /// then each item takes the texts found for its own keys.
        /// </summary>
        private async Task ApplyTranslationsAsync(PagedResult<VirtualItemModel> virtualItemPagedResult, string language, CancellationToken cancellationToken = default)
        {
            // Null or empty Items, an empty language or "en" return without any lookup.
            if (virtualItemPagedResult.Items == null || !virtualItemPagedResult.Items.Any() || string.IsNullOrEmpty(language))
            {
                return;
            }

            if (language == "en")
            {
                return;
            }

            await languageQueryHandler.HandleAsync(new Language.Queries.LanguageGetByIdQuery
            {
                Id = language
            }, cancellationToken).ConfigureAwait(false);

            var translationIds = new List<string>();
            foreach (var virtualItem in virtualItemPagedResult.Items)
            {
                var nameKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemNameId(virtualItem);
                var descriptionKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionId(virtualItem);
                
                translationIds.Add(nameKey);
                translationIds.Add(descriptionKey);

                if (virtualItem.DescriptionSections != null && virtualItem.DescriptionSections.Any())
                {
                    foreach (var d in virtualItem.DescriptionSections)
                    {
                        var textId = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(virtualItem, d.Id);
                        translationIds.Add(textId);
                    }
                }
            }

            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false)).ToDictionary(t => t.Id, t => t.Text);
            foreach (var virtualItem in virtualItemPagedResult.Items)
            {
                var nameKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemNameId(virtualItem);
                var descriptionKey = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionId(virtualItem);
                
                if (translations.ContainsKey(nameKey))
                {
                    virtualItem.Name = translations[nameKey];
                }

                if (translations.ContainsKey(descriptionKey))
                {
                    virtualItem.Description = translations[descriptionKey];
                }

                if (virtualItem.DescriptionSections != null && virtualItem.DescriptionSections.Any())
                {
                    foreach (var d in virtualItem.DescriptionSections)
                    {
                        var textId = EnglishText.EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(virtualItem, d.Id);
                        if (translations.ContainsKey(textId))
                        {
                            d.Text = translations[textId];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the translation handler, unpaged, for the given ids in one language and returns its
        /// Items as they come.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default)
        {
            var response = await textTranslationQueryHandler.HandleAsync(new TextTranslation.Queries.TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);
            return response.Items;
        }
    }
}
