using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    /// <summary>
    /// Implements the MethylationProgramRun query handler
    /// </summary>
    public class MethylationProgramRunQueryHandler : IMethylationProgramRunQueryHandler
    {
        /// <summary>
        /// The field that holds the MethylationProgramRun reader
        /// </summary>
        private readonly IMethylationProgramRunReader methylationProgramRunReader;

        /// <summary>
        /// The field that holds the account query handler
        /// </summary>
        private readonly IAccountQueryHandler accountQueryHandler;

        /// <summary>
        /// The field that holds the client query handler
        /// </summary>
        private readonly IClientQueryHandler clientQueryHandler;

        /// <summary>
        /// The field that holds the distributor product query handler
        /// </summary>
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;

        /// <summary>
        /// The field that holds the program query handler
        /// </summary>
        private readonly IProgramQueryHandler programQueryHandler;

        /// <summary>
        /// The field that holds the program run query handler
        /// </summary>
        private readonly IProgramRunQueryHandler programRunQueryHandler;

        /// <summary>
        /// The field that holds the virtual item query handler
        /// </summary>
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;

        /// <summary>
        /// The field that holds the dosage type query handler
        /// </summary>
        private readonly IDosageTypeQueryHandler dosageTypeQueryHandler;

        /// <summary>
        /// The field that holds the dosage interval query handler
        /// </summary>
        private readonly IDosageIntervalQueryHandler dosageIntervalQueryHandler;

        /// <summary>
        /// The field holds the distributor options
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;

        /// <summary>
        /// The field that holds the vector query handler
        /// </summary>
        private readonly IVectorQueryHandler vectorQueryHandler;

        /// <summary>
        /// The field that holds the cache
        /// </summary>
        private readonly ICache cache;

        /// <summary>
        /// The field that holds the distributor query handler
        /// </summary>
        private readonly IDistributorQueryHandler distributorQueryHandler;

        /// <summary>
        /// The field that holds the distributor product to display summary converter
        /// </summary>
        private readonly DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter;

        /// <summary>
        /// The constructor that creates an instance with the specified dependencies
        /// </summary>
        /// <param name="methylationProgramRunReader">Specifies the MethylationProgramRun reader</param>
        /// <param name="accountQueryHandler">Specifies the account query handler.</param>
        /// <param name="clientQueryHandler">Specifies the client query handler</param>
        /// <param name="distributorProductQueryHandler">Specifies the distributor product query handler</param>
        /// <param name="programQueryHandler">Specifies the program query handler</param>
        /// <param name="programRunQueryHandler">Specifies the program run query handler</param>
        /// <param name="virtualItemQueryHandler">Specifies the virtual item query handler</param>
        /// <param name="dosageTypeQueryHandler">Specifies the dosage type query handler</param>
        /// <param name="dosageIntervalQueryHandler">Specifies the dosage interval query handler</param>
        /// <param name="distributorJalrezaConfig">Specifies the distributor options</param>
        /// <param name="vectorQueryHandler">Specifies the vector query handler</param>
        /// <param name="cache">Specifies the cache</param>
        /// <param name="distributorQueryHandler">Specifies the distributor query handler</param>
        /// <param name="distributorProductToDisplaySummaryConverter">Specifies the distributor product to display summary converter</param>
        public MethylationProgramRunQueryHandler(IMethylationProgramRunReader methylationProgramRunReader, IAccountQueryHandler accountQueryHandler,
            IClientQueryHandler clientQueryHandler, IDistributorProductQueryHandler distributorProductQueryHandler, IProgramQueryHandler programQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler, IVirtualItemQueryHandler virtualItemQueryHandler,
            IDosageTypeQueryHandler dosageTypeQueryHandler, IDosageIntervalQueryHandler dosageIntervalQueryHandler,
            IDistributorJalrezaConfig distributorJalrezaConfig, IVectorQueryHandler vectorQueryHandler, ICache cache,
            IDistributorQueryHandler distributorQueryHandler, DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter)
        {
            this.methylationProgramRunReader = methylationProgramRunReader;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.vectorQueryHandler = vectorQueryHandler;
            this.cache = cache;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorProductToDisplaySummaryConverter = distributorProductToDisplaySummaryConverter;
        }

        /// <summary>
        /// The method that reads MethylationProgramRun by ID
        /// </summary>
        /// <param name="query">Specifies the get by ID query</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task of MethylationProgramRun model</returns>
        public async Task<MethylationProgramRunModel> HandleAsync(MethylationProgramRunGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await methylationProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The method that reads all MethylationProgramRun summaries
        /// </summary>
        /// <param name="query">Specifies the query</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task of ProgramRun blob summary models</returns>
        public async Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(MethylationProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            var result = await methylationProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // Check on blob last modified date
            if (query.BlobModifiedOnOrAfter != null && result.Items != null)
            {
                // BlobModifiedOnOrAfter is checked again inside the lambda because the comparison
                // of nullable dates with >= is false when either side is null, and the explicit
                // checks make the rule visible. Items with no blob date are always dropped once a
                // filter date is given.
                result.Items = result.Items.Where(i => { return i.BlobLastModifiedDate != null && query.BlobModifiedOnOrAfter != null && i.BlobLastModifiedDate >= query.BlobModifiedOnOrAfter; }).ToList();
            }

            return result;
        }

        /// <summary>
        /// The method that gets a methylation program run report
        /// </summary>
        /// <param name="query">Specifies the query</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task of methylation program run report model</returns>
        public async Task<MethylationProgramRunReportModel> HandleAsync(MethylationProgramRunGetReportQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var methylationProgramRun = await HandleAsync(new MethylationProgramRunGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);
            // A run without Results has not been processed yet, and the report cannot be built
            // from it, so this fails instead of returning a partial report.
            if (methylationProgramRun.Results == null)
            {
                throw new InvalidOperationException("Cannot get the report if results have not been generated.");
            }

            var programRun = await programRunQueryHandler.HandleAsync(new ProgramRunGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);
            var client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery { AccountId = methylationProgramRun.AccountId, Id = methylationProgramRun.ClientId }, cancellationToken).ConfigureAwait(false);
            // The account is resolved through the program run handler using the client's ID and
            // parent ID, so the client lookup must finish first.
            var account = await programRunQueryHandler.HandleAsync(new ProgramRunReportAccountQuery { AccountId = methylationProgramRun.AccountId, ClientId = client.Id, ClientParentId = client.ParentId }, cancellationToken).ConfigureAwait(false);
            // The distributor always comes from configuration, not from the run or the account.
            var distributor = await distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery { Id = this.distributorJalrezaConfig.DistributorId }, cancellationToken).ConfigureAwait(false);

            // Get all distributor product ids
            HashSet<string> distributorProductIds = new HashSet<string>();
            if (methylationProgramRun.ShoppingListCombined != null && methylationProgramRun.ShoppingListCombined.Any())
            {
                distributorProductIds.UnionWith(methylationProgramRun.ShoppingListCombined);
            }
            // Only products that carry SNP scores are added. A run with no Results, Products or
            // scores leaves the shopping list as the only source.
            var additionalProductIds = methylationProgramRun?.Results?.Products?.Where(p =>
            {
                return p.SNPScores != null && p.SNPScores.Any();
            })?.Select(p => p.DistributorProductId)?.ToList();
            if (additionalProductIds != null && additionalProductIds.Any())
            {
                distributorProductIds.UnionWith(additionalProductIds);
            }
            // When no product IDs were collected, this returns null instead of an empty list.
            var distributorProducts = await GetProductSummariesAsync(this.distributorJalrezaConfig.DistributorId, distributorProductIds, query.Language, cancellationToken).ConfigureAwait(false);
            var virtualItems = await GetVirtualItemSummariesAsync(methylationProgramRun).ConfigureAwait(false);

            return new MethylationProgramRunReportModel
            {
                Account = account,
                Client = client,
                Distributor = distributor,
                DistributorProducts = distributorProducts,
                MethylationProgramRun = methylationProgramRun,
                ProgramRun = programRun,
                VirtualItems = virtualItems,
                Version = 1
            };
        }

        /// <summary>
        /// The method that gets virtual item summaries
        /// </summary>
        /// <param name="baseResult">Specifies the base result</param>
        /// <returns>The task of an enumerable of virtual item display summary models</returns>
        private async Task<IEnumerable<VirtualItemDisplaySummaryModel>> GetVirtualItemSummariesAsync(MethylationProgramRunModel baseResult)
        {
            var virtualItemIdHashSet = new HashSet<string>();
            if (baseResult?.Results?.SNPs != null && baseResult.Results.SNPs.Any())
            {
                // SNP IDs and their indication IDs are fetched together in one cached lookup. SNPs
                // with null or empty IndicationIds add only their own ID.
                virtualItemIdHashSet.UnionWith(baseResult.Results.SNPs.Select(s => s.Id));
                var indicationIds = baseResult.Results.SNPs.Where(s => s.IndicationIds != null && s.IndicationIds.Any()).SelectMany(s => s.IndicationIds)?.ToList();
                if (indicationIds != null && indicationIds.Any())
                {
                    virtualItemIdHashSet.UnionWith(indicationIds);
                }
            }

            // Null is returned both when there are no IDs and when the lookup finds nothing, so
            // the report's VirtualItems may be null.
            if (!virtualItemIdHashSet.Any())
            {
                return null;
            }
            // CancellationToken.None is passed, so this lookup ignores the caller's cancellation.
            var virtualItems = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllDisplaySummaryFromCacheQuery { Ids = virtualItemIdHashSet }, CancellationToken.None).ConfigureAwait(false);
            if (virtualItems == null || !virtualItems.Any())
            {
                return null;
            }
            return virtualItems;
        }

        /// <summary>
        /// Determines whether or not a methylation program run has a report
        /// </summary>
        /// <param name="query">Specifies the query</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task of program run has report model</returns>
        public async Task<ProgramRunHasReportModel> HandleAsync(MethylationProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var methylationProgramRun = await HandleAsync(new MethylationProgramRunGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);
            // HasReport follows the same rule as the report call: true only when Results is
            // present.
            return new ProgramRunHasReportModel { AccountId = methylationProgramRun.AccountId, Id = methylationProgramRun.Id, HasReport = methylationProgramRun.Results != null };
        }

        /// <summary>
        /// The method that gets products summaries
        /// </summary>
        /// <param name="distributorId">Specifies the distributor ID</param>
        /// <param name="distributorProductIds">Specifies the distributor product IDs</param>
        /// <param name="language">Specifies the language</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task of an enumerable of distributor product display summary models</returns>
        private async Task<IEnumerable<DistributorProductDisplaySummaryModel>> GetProductSummariesAsync(string distributorId, IEnumerable<string> distributorProductIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(distributorId, nameof(distributorId));
            // Null is returned for an empty ID set so that no unpaged query runs without an ID
            // filter.
            if (distributorProductIds == null || !distributorProductIds.Any())
            {
                return null;
            }
            var query = new DistributorProductGetAllQuery
            {
                Paged = false,
                Ids = distributorProductIds,
                DistributorId = distributorId,
                Language = language
            };
            var distributorProducts = (await this.distributorProductQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false)).Items;
            if (distributorProducts == null || !distributorProducts.Any())
            {
                return null;
            }

            return await distributorProductToDisplaySummaryConverter.ConvertAllToDisplaySummaryAsync(distributorProducts, language).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the dosage options with details
        /// </summary>
        /// <param name="dosageOptions">Specifies the base dosage options</param>
        /// <param name="dosageTypeDictionary">Specifies the dosage type dictionary</param>
        /// <param name="dosageIntervalDictionary">Specifies the dosage interval dictionary</param>
        /// <returns>The array of dosage options with details</returns>
        private static IEnumerable<DistributorProductDosageOptionWithDetailsModel> GetDosageOptionsWithDetails(
            IEnumerable<DistributorProductDosageOptionModel> dosageOptions, Dictionary<string, DosageTypeModel> dosageTypeDictionary,
            Dictionary<string, DosageIntervalModel> dosageIntervalDictionary)
        {
            if (dosageOptions == null || !dosageOptions.Any())
            {
                return null;
            }
            // Options whose type or interval is not found are dropped rather than failing. The
            // result can therefore be an empty list, while null input gives null.
            return dosageOptions.Select(o => GetDosageOptionWithDetails(o, dosageTypeDictionary, dosageIntervalDictionary)).Where(o => o != null).ToList();
        }

        /// <summary>
        /// Gets the dosage option with details
        /// </summary>
        /// <param name="dosageOption">Specifies the base dosage option</param>
        /// <param name="dosageTypeDictionary">Specifies the dosage type dictionary</param>
        /// <param name="dosageIntervalDictionary">Specifies the dosage interval dictionary</param>
        /// <returns>The dosage option with details</returns>
        private static DistributorProductDosageOptionWithDetailsModel GetDosageOptionWithDetails(
            DistributorProductDosageOptionModel dosageOption, Dictionary<string, DosageTypeModel> dosageTypeDictionary,
            Dictionary<string, DosageIntervalModel> dosageIntervalDictionary)
        {
            // Both lookups are checked before indexing so that an unknown ID gives null and never
            // a KeyNotFoundException. A null IntervalId or TypeId would still throw from
            // ContainsKey.
            if (dosageIntervalDictionary == null || !dosageIntervalDictionary.ContainsKey(dosageOption.IntervalId))
            {
                return null;
            }
            if (dosageTypeDictionary == null || !dosageTypeDictionary.ContainsKey(dosageOption.TypeId))
            {
                return null;
            }
            var interval = dosageIntervalDictionary[dosageOption.IntervalId];
            var type = dosageTypeDictionary[dosageOption.TypeId];
            return new DistributorProductDosageOptionWithDetailsModel
            {
                DosageOption = dosageOption,
                TypeName = type.Name,
                IntervalName = interval.Name,
                IntervalTimesPerDay = interval.TimesPerDay
            };
        }

        /// <summary>
        /// Converts model to virtual item display summary
        /// </summary>
        /// <param name="model">Specifies the base virtual item model</param>
        /// <returns>The virtual item display summary</returns>
        private static VirtualItemDisplaySummaryModel ConvertToVirtualItemDisplaySummary(VirtualItemModel model)
        {
            return new VirtualItemDisplaySummaryModel
            {
                Id = model.Id,
                Name = model.Name,
                Image = model.Image,
                Description = model.Description,
                DescriptionSections = model.DescriptionSections
            };
        }

        /// <summary>
        /// The method that gets the MethylationProgramRun building blocks
        /// </summary>
        /// <param name="query">Specifies the query</param>
        /// <param name="cancellationToken">Specifies the cancellation token</param>
        /// <returns>The task</returns>
        public async Task<MethylationProgramRunBuildingBlocksModel> HandleAsync(MethylationProgramRunGetBuildingBlocksQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.UseCache)
            {
                query.UseCache = false;
                // The cache key holds only ExcludeOutOfStock, so every caller with the same flag
                // shares one result no matter which account or language asked. Setting UseCache to
                // false before the call keeps the factory from recursing into the cache and runs
                // the uncached build below.
                return await cache.GetOrAddAsync($"methylationprogramruns.buildingblocks?excludeoutofstock={query.ExcludeOutOfStock}", () => HandleAsync(query, cancellationToken)).ConfigureAwait(false);
            }

            // The distributor ID is validated only on the uncached path. A cached hit returns
            // without this check.
            RequiredStringValidator.Validate(this.distributorJalrezaConfig.DistributorId, nameof(this.distributorJalrezaConfig.DistributorId));

            var result = new MethylationProgramRunBuildingBlocksModel();

            // Get SNPs
            result.SNPs = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetCollectionItemsFullQuery { SpecialCollection = VirtualItemSpecialCollectionEnum.SNPs }, CancellationToken.None).ConfigureAwait(false);

            // Get indications
            result.Indications = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetCollectionItemsFullQuery { SpecialCollection = VirtualItemSpecialCollectionEnum.SNPIndications }, CancellationToken.None).ConfigureAwait(false);

            // Get distributor products
            result.DistributorProducts = (await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery { Archived = false, Paged = false, DistributorId = distributorJalrezaConfig.DistributorId, ExcludeOutOfStock = query.ExcludeOutOfStock }, CancellationToken.None).ConfigureAwait(false)).Items;
            if (result.DistributorProducts != null)
            {
                // Use all distributor products that have purchase options
                result.DistributorProducts = result.DistributorProducts.Where(p => p.PurchaseOptions != null && p.PurchaseOptions.Any()).ToList();
            }

            // SNPVectors stays unset when there are no SNPs or no vectors, so callers must handle
            // it being null.
            if (result.SNPs != null && result.SNPs.Any())
            {
                // Get vectors
                var vectors = (await this.vectorQueryHandler.HandleAsync(new VectorGetAllQuery
                {
                    ItemIds = result.SNPs.Select(s => VectorItemIdGenerator.Generate(new VirtualItemIdentifier(s.Id))),
                    Paged = false
                }, CancellationToken.None).ConfigureAwait(false)).Items;
                if (vectors != null && vectors.Any())
                {
                    var snpVirtualItemIdHashSet = new HashSet<string>();
                    var indicationVirtualItemIdHashSet = new HashSet<string>();
                    var distributorProductIdHashSet = new HashSet<string>();
                    snpVirtualItemIdHashSet.UnionWith(result.SNPs.Select(s => s.Id).ToList());
                    if (result.Indications != null && result.Indications.Any())
                    {
                        indicationVirtualItemIdHashSet.UnionWith(result.Indications.Select(s => s.Id).ToList());
                    }
                    if (result.DistributorProducts != null && result.DistributorProducts.Any())
                    {
                        distributorProductIdHashSet.UnionWith(result.DistributorProducts.Select(p => p.Id).ToList());
                    }
                    var sNPVectorDictionary = new Dictionary<string, Tuple<HashSet<string>, HashSet<string>>>();
                    // Each vector links two items in either order, so the SNP may sit at Item1 or
                    // Item2. Vectors that touch no known SNP are skipped, and the other end is
                    // tried as an indication first, then as a distributor product.
                    foreach (var vector in vectors)
                    {
                        var itemId1 = VectorItemIdParser.Parse(vector.Item1Id);
                        var itemId2 = VectorItemIdParser.Parse(vector.Item2Id);
                        object otherItemId = null;
                        string sNPId = GetVectorVirtualItemId(itemId1, snpVirtualItemIdHashSet);
                        if (sNPId != null)
                        {
                            otherItemId = itemId2;
                        }
                        else
                        {
                            sNPId = GetVectorVirtualItemId(itemId2, snpVirtualItemIdHashSet);
                            if (sNPId == null)
                            {
                                continue;
                            }
                            otherItemId = itemId1;
                        }
                        // An indication match ends this vector, so a vector is never counted both
                        // as an indication link and as a product link.
                        var indicationId = GetVectorVirtualItemId(otherItemId, indicationVirtualItemIdHashSet);
                        // Because only IDs found in the collected hash sets are accepted, links to
                        // archived or purchase-less products, or to items outside the SNP and
                        // indication collections, are left out.
                        if (indicationId != null)
                        {
                            AddIndicationIdToDictionary(sNPVectorDictionary, sNPId, indicationId);
                            continue;
                        }
                        var distributorProductId = GetVectorDistributorProductId(otherItemId, distributorProductIdHashSet);
                        if (distributorProductId != null)
                        {
                            AddDistributorProductIdToDictionary(sNPVectorDictionary, sNPId, distributorProductId);
                        }
                    }
                    // One entry is produced per SNP that has at least one matching vector. SNPs
                    // with no links get no entry, and each ID set holds no duplicates because it
                    // is a HashSet.
                    result.SNPVectors = sNPVectorDictionary.Select(e => new MethylationProgramRunSNPVectorModel { SNPId = e.Key, IndicationIds = e.Value.Item1, DistributorProductIds = e.Value.Item2 }).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// This creates the SNP entry on first use with an empty product set, so both sets always
        /// exist for every key.
        /// </summary>
        private void AddIndicationIdToDictionary(Dictionary<string, Tuple<HashSet<string>, HashSet<string>>> sNPVectorDictionary, string sNPId, string indicationId)
        {
            if (sNPVectorDictionary.ContainsKey(sNPId))
            {
                sNPVectorDictionary[sNPId].Item1.Add(indicationId);
            }
            else
            {
                sNPVectorDictionary.Add(sNPId, new Tuple<HashSet<string>, HashSet<string>>(new HashSet<string>(new[] { indicationId }), new HashSet<string>()));
            }
        }

        /// <summary>
        /// This mirrors the indication helper. A new entry gets an empty indication set and a
        /// one-product set.
        /// </summary>
        private void AddDistributorProductIdToDictionary(Dictionary<string, Tuple<HashSet<string>, HashSet<string>>> sNPVectorDictionary, string sNPId, string distributorProductId)
        {
            if (sNPVectorDictionary.ContainsKey(sNPId))
            {
                sNPVectorDictionary[sNPId].Item2.Add(distributorProductId);
            }
            else
            {
                sNPVectorDictionary.Add(sNPId, new Tuple<HashSet<string>, HashSet<string>>(new HashSet<string>(), new HashSet<string>(new[] { distributorProductId })));
            }
        }

        /// <summary>
        /// This returns the ID only when the parsed item is a virtual item in the given set, and
        /// null otherwise, including for products or other identifier types.
        /// </summary>
        private string GetVectorVirtualItemId(object itemId, HashSet<string> idHashSet)
        {
            if (itemId is VirtualItemIdentifier && idHashSet.Contains((itemId as VirtualItemIdentifier).Id))
            {
                return (itemId as VirtualItemIdentifier).Id;
            }
            return null;
        }

        /// <summary>
        /// This returns the ID only for a distributor product identifier whose ID is in the set.
        /// </summary>
        private string GetVectorDistributorProductId(object itemId, HashSet<string> idHashSet)
        {
            if (itemId is DistributorProductIdentifier && idHashSet.Contains((itemId as DistributorProductIdentifier).Id))
            {
                return (itemId as DistributorProductIdentifier).Id;
            }
            return null;
        }
    }
}
