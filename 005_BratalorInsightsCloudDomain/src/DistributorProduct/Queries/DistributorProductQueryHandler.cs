/*
 * Answers read requests for distributor products: a single product by id, legacy id or name,
 * filtered lists, summaries, an Excel export, event history, and linked vector, contraindication
 * and article data. Most list reads pass through the DistributorProductGetAllQuery handler, which
 * fetches from the reader, overlays translations for a non-English language and then lets the
 * property calculator add derived properties. Lookups by legacy id and by name, the summaries and
 * the multi-distributor fetch all reuse that handler, so its translation and calculation steps run
 * for them too. The Excel export and the private unpaged fetch call the reader directly and skip
 * both steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Address.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    /// <summary>
    /// Holds no mutable state of its own beyond the injected collaborators and the property
    /// calculator built in the constructor, so every request works only on the models it fetches.
    /// </summary>
    public class DistributorProductQueryHandler : IDistributorProductQueryHandler
    {
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly IDistributorProductCsvMapper distributorProductCsvMapper;
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IDistributorReader distributorReader;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly IVectorQueryHandler vectorQueryHandler;
        private readonly IContraindicationQueryHandler contraindicationQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IDistributorProductExcelWriter distributorProductExcelWriter;
        private readonly IDosageTypeQueryHandler dosageTypeQueryHandler;
        private readonly IDosageIntervalQueryHandler dosageIntervalQueryHandler;
        private readonly IArticleProductQueryHandler articleProductQueryHandler;
        /// <summary>
        /// Created in the constructor rather than injected; it is the only user of the description
        /// section option handler, which is therefore not kept as a field.
        /// </summary>
        private readonly DistributorProductPropertyCalculator distributorProductPropertyCalculator;


        /// <summary>
        /// Stores the collaborators and builds the property calculator from the description section
        /// option handler passed in.
        /// </summary>
        public DistributorProductQueryHandler(IDistributorProductReader distributorProductReader,
            IAggregateEventReader aggregateEventReader,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            IDistributorProductCsvMapper distributorProductCsvMapper,
            IDistributorReader distributorReader,
            ILanguageQueryHandler languageQueryHandler,
            IVectorQueryHandler vectorQueryHandler,
            IContraindicationQueryHandler contraindicationQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader,
            IDistributorProductExcelWriter distributorProductExcelWriter,
            IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler,
            IDosageTypeQueryHandler dosageTypeQueryHandler,
            IDosageIntervalQueryHandler dosageIntervalQueryHandler,
            IArticleProductQueryHandler articleProductQueryHandler)
        {
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.distributorProductCsvMapper = distributorProductCsvMapper;
            this.distributorReader = distributorReader;
            this.languageQueryHandler = languageQueryHandler;
            this.vectorQueryHandler = vectorQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.distributorProductExcelWriter = distributorProductExcelWriter;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
            this.articleProductQueryHandler = articleProductQueryHandler;
            this.distributorProductReader = distributorProductReader;
            this.aggregateEventReader = aggregateEventReader;
            distributorProductPropertyCalculator = new DistributorProductPropertyCalculator(distributorProductDescriptionSectionOptionQueryHandler);
        }

        /// <summary>
        /// Loads one product and, for a language other than English, overlays translations before
        /// derived properties are added. Translation must come first so the calculator sees the
        /// translated name, description and sections.
        /// </summary>
        public async Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query,
            CancellationToken cancellationToken = default)
        {
            var distributorProduct = await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // An empty or "en" language means the stored English text is returned unchanged, and
            // the calculator is given null instead of the language.
            if (string.IsNullOrEmpty(query.Language) || query.Language == "en")
            {
                await distributorProductPropertyCalculator.AddPropertiesAsync(distributorProduct, null, cancellationToken).ConfigureAwait(false);
                return distributorProduct;
            }

            await ApplyTranslationsAsync(distributorProduct, query.Language, cancellationToken).ConfigureAwait(false);
            await distributorProductPropertyCalculator.AddPropertiesAsync(distributorProduct, query.Language, cancellationToken).ConfigureAwait(false);
            return distributorProduct;
        }

        /// <summary>
        /// Builds the product through the single-product handler above, then resolves the dosage
        /// intervals and dosage types it refers to in one batch each.
        /// </summary>
        public async Task<DistributorProductWithDetailsModel> HandleAsync(DistributorProductGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var result = new DistributorProductWithDetailsModel();
            result.DistributorProduct = await HandleAsync(new DistributorProductGetByIdQuery
            {
                DistributorId = query.DistributorId,
                Id = query.Id,
                Language = query.Language
            }).ConfigureAwait(false);

            // Hash sets drop repeated ids, so an interval or type used by several options is
            // requested only once.
            var dosageIntervalIds = new HashSet<string>();
            var dosageTypeIds = new HashSet<string>();

            if (result.DistributorProduct.DosageOptions != null && result.DistributorProduct.DosageOptions.Any())
            {
                dosageIntervalIds.UnionWith(result.DistributorProduct.DosageOptions.Select(o => o.IntervalId));
                dosageTypeIds.UnionWith(result.DistributorProduct.DosageOptions.Select(o => o.TypeId));
            }

            // Purchase options add only their non-empty dosage type ids; dosage options add both
            // ids without filtering.
            if (result.DistributorProduct.PurchaseOptions != null)
            {
                if (result.DistributorProduct.PurchaseOptions.Any(o => !string.IsNullOrEmpty(o.DosageTypeId)))
                {
                    dosageTypeIds.UnionWith(result.DistributorProduct.PurchaseOptions
                                                  .Where(o => !string.IsNullOrEmpty(o.DosageTypeId))
                                                  .Select(o => o.DosageTypeId));
                }
            }

            // Each lookup is skipped when no ids were found, leaving DosageIntervals or
            // DosageTypes as the new model set them.
            if (dosageIntervalIds.Any())
            {
                // Paged is false and the language is passed through, so the whole translated set
                // comes back in one result.
                result.DosageIntervals = (await dosageIntervalQueryHandler.HandleAsync(new DosageIntervalGetAllQuery()
                {
                    Paged = false,
                    Ids = dosageIntervalIds,
                    Language = query.Language,
                }).ConfigureAwait(false)).Items;
            }

            if (dosageTypeIds.Any())
            {
                result.DosageTypes = (await dosageTypeQueryHandler.HandleAsync(new DosageTypeGetAllQuery()
                {
                    Paged = false,
                    Ids = dosageTypeIds,
                    Language = query.Language,
                }).ConfigureAwait(false)).Items;
            }

            return result;
        }

        /// <summary>
        /// Finds the first product of a distributor whose legacy id matches, walking the filtered
        /// list one item per page. Both LegacyId and DistributorId must be non-empty before any
        /// read happens.
        /// </summary>
        public async Task<DistributorProductModel> HandleAsync(DistributorProductGetByLegacyIdQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.LegacyId, "LegacyId");
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");

            string paginationToken = null;
            DistributorProductModel distributorProduct = null;
            do
            {
                var results = await HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = query.DistributorId,
                    LegacyId = query.LegacyId,
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 1,
                        ContinuationToken = paginationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A page can come back empty while still carrying a continuation token, so the
                // loop keeps following the token. It stops at the first item found or when no
                // token is left.
                distributorProduct = results.Items?.FirstOrDefault();
                if (distributorProduct != null || results.ContinuationToken == null)
                {
                    break;
                }

                paginationToken = results.ContinuationToken;
            }
            while (true);

            // Running out of pages without a match raises ObjectNotFoundException rather than
            // returning null.
            if (distributorProduct == null)
            {
                throw new ObjectNotFoundException($"DistributorProduct with Legacy Id {query.LegacyId} not found");
            }

            return distributorProduct;
        }

        /// <summary>
        /// Same single-item page walk as the legacy id lookup, filtered by Name. It throws
        /// ObjectNotFoundException when no page yields a product.
        /// </summary>
        public async Task<DistributorProductModel> HandleAsync(DistributorProductGetByNameQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Name, "Name");
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");

            string paginationToken = null;
            DistributorProductModel distributorProductModel = null;
            do
            {
                var results = await HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = query.DistributorId,
                    Name = query.Name,
                    PageParameters = new PageParametersModel()
                    {
                        MaxItemCount = 1,
                        ContinuationToken = paginationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                distributorProductModel = results.Items?.FirstOrDefault();
                if (distributorProductModel != null || results.ContinuationToken == null)
                {
                    break;
                }

                paginationToken = results.ContinuationToken;
            }
            while (true);

            if (distributorProductModel == null)
            {
                throw new ObjectNotFoundException($"DistributorProduct with Name {query.Name} not found");
            }

            return distributorProductModel;
        }

        /// <summary>
        /// Returns either one page from the reader (Paged true) or every matching product gathered
        /// by GetAllAsync with a null continuation token. Translations and derived properties are
        /// then applied to whatever items were returned.
        /// </summary>
        public async Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");

            var result = query.Paged
                             ? await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
                             : new PagedResult<DistributorProductModel>()
                             {
                                 ContinuationToken = null,
                                 Items = await GetAllAsync(query, cancellationToken).ConfigureAwait(false) ?? new List<DistributorProductModel>(),
                             };

            // Runs before the empty check below; the paged translation helper makes its own check
            // and returns early on no items.
            await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);

            if (result.Items == null || !result.Items.Any()) return result;

            // Products are processed one after another, each awaited in turn.
            foreach (var distributorProduct in result.Items)
            {
                await distributorProductPropertyCalculator.AddPropertiesAsync(distributorProduct, query.Language, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Builds an Excel export of all of a distributor's products matching the filter in
        /// query.Query. The filter object is changed in place, so the caller's query is not left as
        /// it was passed in.
        /// </summary>
        public async Task<byte[]> HandleAsync(DistributorProductGetExcelFileQuery query, CancellationToken cancellationToken = default)
        {
            // The null-conditional chain hands a null id to the validator when query or
            // query.Query is null, so only a filter with a distributor id gets past this point.
            RequiredStringValidator.Validate(query?.Query?.DistributorId, "DistributorId");

            // Paging is switched off and the language cleared, so the export covers every matching
            // product in the stored English text.
            query.Query.Paged = false;
            query.Query.PageParameters = null;
            query.Query.Language = null;

            // Every filter property that is non-null after the resets becomes a metadata row named
            // after the property. This happens before GetAllAsync, which overwrites Paged, Ids and
            // PageParameters on the same object.
            var metadata = new List<MetadataItemModel>();
            var type = query.Query.GetType();
            var properties = new List<System.Reflection.PropertyInfo>(type.GetProperties());
            foreach (var property in properties)
            {
                var value = property.GetValue(query.Query, null);
                if (value != null)
                {
                    metadata.Add(new MetadataItemModel(property.Name, value));
                }
            }

            var distributor = await distributorReader.HandleAsync(new DistributorGetByIdQuery()
            {
                Id = query.Query.DistributorId
            }, cancellationToken).ConfigureAwait(false);

            // The three inserts at positions 0, 1 and 2 put Product Company, Run Date and Count
            // ahead of the filter rows in that order. For example, filter rows [DistributorId,
            // Name] become [Product Company, Run Date, Count, DistributorId, Name].
            metadata.Insert(0, new MetadataItemModel("Product Company", distributor.Name));
            // Calls the private gather directly, so the exported products get neither translation
            // nor calculated properties.
            var productModels = await GetAllAsync(query.Query, cancellationToken).ConfigureAwait(false);

            metadata.Insert(1, new MetadataItemModel("Run Date", System.DateTime.UtcNow));
            // The count falls back to 0 when the gather returns null.
            metadata.Insert(2, new MetadataItemModel("Count", productModels?.Count() ?? 0));

            return distributorProductExcelWriter.GetFileAsBytes(distributor, productModels, metadata);
        }

        /// <summary>
        /// Runs the full list handler (translation and calculation included) and reduces each
        /// product to id, distributor id, name and archived flag. The continuation token is kept so
        /// paging still works on the summaries.
        /// </summary>
        public async Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(DistributorProductGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            var fullResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            var result = new PagedResult<DistributorProductSummaryModel>()
            {
                Items = fullResult.Items?.Select(i => new DistributorProductSummaryModel() { DistributorId = i.DistributorId, Id = i.Id, Name = i.Name, Archived = i.Archived }).ToList(),
                ContinuationToken = fullResult.ContinuationToken
            };

           // Abbreviations are looked up only for the distinct distributor ids on this page. A
           // summary whose distributor is not returned gets a null abbreviation instead of an
           // error.
           if (result.Items != null && result.Items.Any())
           {
               // Populate DistributorAbbreviation
               var distributorIds = result.Items.Select(i => i.DistributorId).Distinct().ToList();
               var distributors = await GetAllDistributorsAsync(distributorIds).ConfigureAwait(false);
               var distributorDictionary = distributors.ToDictionary(d => d.Id, d => d.Abbreviation);

               foreach (var item in result.Items)
               {
                   item.DistributorAbbreviation = distributorDictionary.ContainsKey(item.DistributorId) ? distributorDictionary[item.DistributorId] : null;
               }
           }

            return result;
        }

        /// <summary>
        /// Loads distributor models for the given ids, returning an empty list for null or no ids
        /// without calling the reader.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>> GetAllDistributorsAsync(List<string> distributorIds, CancellationToken cancellationToken = default)
        {
            if (distributorIds == null || !distributorIds.Any())
            {
                return new List<DistributorModel>();
            }

            // One query object is reused for every request, with its Ids and PageParameters
            // overwritten before each read.
            var query = new DistributorGetAllQuery();
            var distributorModels = new List<DistributorModel>();
            string continuationToken = null;
         
            // ChunkBy(100) splits the ids into chunks that are queried one after another. Within
            // each chunk, pages of up to 1000 are followed until the token is null.
            foreach (var distributorIdChunk in distributorIds.ChunkBy(100))
            {
                // The token is reset per chunk so a leftover token from the previous chunk is
                // never sent with a new id set.
                continuationToken = null;
                do
                {
                    query.PageParameters = new PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                    query.Ids = distributorIdChunk;
                    var results = await distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (results.Items != null && results.Items.Any())
                    {
                        distributorModels.AddRange(results.Items);
                    }

                    if (results.ContinuationToken == null)
                        break;

                    continuationToken = results.ContinuationToken;
                }
                while (true);
            }
            return distributorModels;
        }

        /// <summary>
        /// Delegates event paging to the aggregate event reader, passing a callback that loads the
        /// product without a language. The reader, not this method, decides when to call it.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorProductGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            return await aggregateEventReader.GetAllAsync(() =>
            {
                return distributorProductReader.HandleAsync(new DistributorProductGetByIdQuery()
                {
                    DistributorId = query.DistributorId,
                    Id = query.Id
                }, cancellationToken);
            }, query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the raw event page through the events handler above, then has the extension attach
        /// details using the account and administrator readers.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var eventsResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, eventsResult, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches products for identifiers that may span several distributors, grouping them by
        /// distributor and requesting their ids in batches.
        /// </summary>
        public async Task<IEnumerable<DistributorProductModel>> HandleAsync(DistributorProductGetAllWithoutPagingQuery query,
            CancellationToken cancellationToken = default)
        {
            // Null or empty identifiers yield null, not an empty list.
            if (query.Identifiers == null || !query.Identifiers.Any())
            {
                return null;
            }

            var distributorProducts = new List<DistributorProductModel>();
            var distributorGroups = query.Identifiers.GroupBy(i => i.DistributorId);

            foreach (var group in distributorGroups)
            {
                // Partition splits each distributor's ids into groups of 100. With 250 ids that
                // gives three requests of 100, 100 and 50 ids. Repeated identifiers are not
                // removed.
                var idPartitions = Partition(group.Select(i => i.Id), 100).ToArray();
                foreach (var partition in idPartitions)
                {
                    // Each batch goes through the list handler, so results arrive translated for
                    // the requested language and with calculated properties.
                    var results = await HandleAsync(new DistributorProductGetAllQuery()
                    {
                        DistributorId = group.Key,
                        Ids = partition,
                        Language = query.Language,
                    }, cancellationToken).ConfigureAwait(false);

                    if (results.Items != null && results.Items.Any())
                    {
                        distributorProducts.AddRange(results.Items);
                    }

                    // Any remaining pages of the same batch are followed by token. The follow-up
                    // requests carry only the token, with no item count.
                    while (results.ContinuationToken != null)
                    {
                        results = await HandleAsync(new DistributorProductGetAllQuery()
                        {
                            DistributorId = group.Key,
                            Ids = partition,
                            Language = query.Language,
                            PageParameters = new PageParametersModel()
                            {
                                ContinuationToken = results.ContinuationToken
                            }
                        }, cancellationToken).ConfigureAwait(false);

                        if (results.Items != null && results.Items.Any())
                        {
                            distributorProducts.AddRange(results.Items);
                        }
                    }
                }
            }

            return distributorProducts;
        }

        /// <summary>
        /// Loads the vector items stored for this product. The item id is derived from the
        /// distributor id and product id pair, and both must be non-empty.
        /// </summary>
        public async Task<IEnumerable<VectorItemModel>> HandleAsync(DistributorProductGetVectorItemsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");
            RequiredStringValidator.Validate(query.Id, "Id");

            var generatedItemId = VectorItemIdGenerator.Generate(new DistributorProductIdentifier(query.DistributorId, query.Id));

            var result = await vectorQueryHandler.HandleAsync(new VectorGetItemsQuery
            {
                Paged = false,
                ItemId = generatedItemId
            }, cancellationToken).ConfigureAwait(false);

            // A null item list is turned into an empty one, so callers never receive null.
            return result.Items ?? new List<VectorItemModel>();
        }

        /// <summary>
        /// Loads contraindication question results whose withheld item id is derived from the
        /// distributor id and product id pair. It returns an empty list when the handler gives no
        /// items.
        /// </summary>
        public async Task<IEnumerable<ContraindicationQuestionResultModel>> HandleAsync(DistributorProductGetContraindicationQuestionResultsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");
            RequiredStringValidator.Validate(query.Id, "Id");

            var generatedItemId = ContraindicationItemIdGenerator.Generate(new DistributorProductIdentifier(query.DistributorId, query.Id));

            var result = await contraindicationQueryHandler.HandleAsync(new ContraindicationGetContraindicationQuestionResultsQuery
            {
                Paged = false,
                WithheldItemId = generatedItemId
            }, cancellationToken).ConfigureAwait(false);

            return result.Items ?? new List<ContraindicationQuestionResultModel>();
        }

        /// <summary>
        /// Replaces a single product's name, description and section texts with translations for
        /// the given language. Unlike the list version, it does not look up the language first.
        /// </summary>
        private async Task ApplyTranslationsAsync(DistributorProductModel product, string language, CancellationToken cancellationToken = default)
        {
            if (product == null) return;

            if (string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            var nameKey = EnglishTextIdCalculator.GetDistributorProductNameId(product);
            var descriptionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionId(product);

            // All keys are gathered first so that one translation request covers the name, the
            // description and every section.
            var translationIds = new List<string>
            {
                nameKey,
                descriptionKey
            };

            if (product.DescriptionSections != null && product.DescriptionSections.Any())
            {
                foreach (var section in product.DescriptionSections)
                {
                    var sectionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(product, section.Id);
                    translationIds.Add(sectionKey);
                }
            }

            var translations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);
            var translationDictionary = translations.ToDictionary(t => t.Id, t => t.Text);

            // The name and description change only when a translation exists; otherwise the
            // English text stays.
            if (translationDictionary.ContainsKey(nameKey))
            {
                product.Name = translationDictionary[nameKey];
            }

            if (translationDictionary.ContainsKey(descriptionKey))
            {
                product.Description = translationDictionary[descriptionKey];
            }

            // Sections are rebuilt from only those that have a translation, keeping id, name and
            // bullet flag and swapping in the translated text. Untranslated sections are dropped.
            // With three sections of which two are translated, two remain; with none translated,
            // DescriptionSections becomes null.
            if (product.DescriptionSections != null && product.DescriptionSections.Any())
            {
                var updatedSections = new List<DescriptionSectionWithNameModel>();
                foreach (var section in product.DescriptionSections)
                {
                    var sectionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(product, section.Id);

                    if (translationDictionary.ContainsKey(sectionKey))
                    {
                        updatedSections.Add(new DescriptionSectionWithNameModel
                        {
                            Id = section.Id,
                            Name = section.Name,
                            UseBullets = section.UseBullets,
                            Text = translationDictionary[sectionKey],
                        });
                    }
                }

                product.DescriptionSections = !updatedSections.Any() ? null : updatedSections;
            }
        }

        /// <summary>
        /// List version of the translation overlay, fetching translations for every product on the
        /// page in a single request. It returns early for no items or for an empty or "en"
        /// language.
        /// </summary>
        private async Task ApplyTranslationsAsync(PagedResult<DistributorProductModel> products, string language, CancellationToken cancellationToken = default)
        {
            if (products.Items == null || !products.Items.Any())
            {
                return;
            }

            if (string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            // The language is looked up by id before any translation work.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery() { Id = language }, cancellationToken).ConfigureAwait(false);

            var translationIds = new List<string>();
            foreach (var product in products.Items)
            {
                var nameKey = EnglishTextIdCalculator.GetDistributorProductNameId(product);
                var descriptionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionId(product);
                translationIds.Add(nameKey);
                translationIds.Add(descriptionKey);

                if (product.DescriptionSections != null && product.DescriptionSections.Any())
                {
                    foreach (var section in product.DescriptionSections)
                    {
                        var sectionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(product, section.Id);
                        translationIds.Add(sectionKey);
                    }
                }
            }

            var translations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);
            var translationDictionary = translations.ToDictionary(t => t.Id, t => t.Text);

            // Keys are recomputed with the same calculator calls as in the first loop, so they
            // match the dictionary built from the batch.
            foreach (var product in products.Items)
            {
                var nameKey = EnglishTextIdCalculator.GetDistributorProductNameId(product);
                var descriptionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionId(product);

                if (translationDictionary.ContainsKey(nameKey))
                {
                    product.Name = translationDictionary[nameKey];
                }

                if (translationDictionary.ContainsKey(descriptionKey))
                {
                    product.Description = translationDictionary[descriptionKey];
                }

                if (product.DescriptionSections != null && product.DescriptionSections.Any())
                {
                    var updatedSections = new List<DescriptionSectionWithNameModel>();
                    foreach (var section in product.DescriptionSections)
                    {
                        var sectionKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(product, section.Id);

                        if (translationDictionary.ContainsKey(sectionKey))
                        {
                            updatedSections.Add(new DescriptionSectionWithNameModel
                            {
                                Id = section.Id,
                                Name = section.Name,
                                UseBullets = section.UseBullets,
                                Text = translationDictionary[sectionKey],
                            });
                        }
                    }

                    product.DescriptionSections = !updatedSections.Any() ? null : updatedSections;
                }
            }
        }

        /// <summary>
        /// Requests all the given translation ids for one language unpaged and returns the Items of
        /// the result as is.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(IEnumerable<string> translationIds, string language, CancellationToken cancellationToken = default)
        {
            var translations = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery()
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return translations.Items;
        }
        /// <summary>
        /// Groups items by their position divided by the size: with size 100, positions 0–99 go to
        /// group 0 and 100–199 to group 1. The lambda captures and increments counter, so ToArray
        /// forces a single pass. Enumerating the groups again without it would keep advancing the
        /// counter and shift the group keys.
        /// </summary>
        private static IEnumerable<IEnumerable<T>> Partition<T>(IEnumerable<T> items, int partitionSize)
        {
            var counter = 0;
            return items.GroupBy(x => counter++ / partitionSize).ToArray();
        }

        /// <summary>
        /// Collects every product of a distributor by walking the list handler page by page until
        /// the continuation token is null. The results are therefore translated and calculated like
        /// any list result.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllAsync(string distributorId, CancellationToken cancellationToken = default)
        {
            var distributorProducts = new List<DistributorProductModel>();
            string continuationToken = null;
            do
            {
                var results = await HandleAsync(new DistributorProductGetAllQuery()
                {
                    DistributorId = distributorId,
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (results.Items != null && results.Items.Any())
                {
                    distributorProducts.AddRange(results.Items);
                }

                if (results.ContinuationToken == null)
                    break;

                continuationToken = results.ContinuationToken;

            } while (true);

            return distributorProducts;
        }

        /// <summary>
        /// Gathers every page from the reader for the filter, with no translation or calculated
        /// properties. It changes the caller's query: Paged is set to true, and Ids and
        /// PageParameters keep the values from the last request.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetAllAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            query.Paged = true;
            var distributorProducts = new List<DistributorProductModel>();
            // Ids are queried in chunks from ChunkBy(400). Without ids, a single null chunk runs
            // the filter once with no id restriction.
            var idChunks = (query.Ids != null && query.Ids.Any())
                                ? query.Ids.ChunkBy(400)
                                : new List<IEnumerable<string>> { null };

            foreach (var idChunk in idChunks)
            {
                // The token starts as null for each chunk, and each chunk's pages of up to 1000
                // are followed until the reader stops returning a token.
                string continuationToken = null;
                do
                {
                    query.PageParameters = new PageParametersModel() { ContinuationToken = continuationToken, MaxItemCount = 1000 };
                    query.Ids = idChunk;
                    var results = await distributorProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (results.Items != null && results.Items.Any())
                    {
                        distributorProducts.AddRange(results.Items);
                    }

                    if (results.ContinuationToken == null)
                        break;

                    continuationToken = results.ContinuationToken;
                }
                while (true);
            }
            return distributorProducts;
        }

        /// <summary>
        /// Returns the brief articles linked to this product through the article-product handler.
        /// It requires distributor id and product id, and gives back an empty list when no items
        /// come back.
        /// </summary>
        public async Task<IEnumerable<ArticleBriefModel>> HandleAsync(DistributorProductGetArticlesQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.DistributorId, "DistributorId");
            RequiredStringValidator.Validate(query.Id, "Id");

            var result = await articleProductQueryHandler.HandleAsync(new ArticleProductGetArticlesQuery
            {
                Paged = false,
                DistributorId = query.DistributorId,
                ProductId = query.Id
            }, cancellationToken).ConfigureAwait(false);

            return result.Items ?? new List<ArticleBriefModel>();
        }
    }
}
