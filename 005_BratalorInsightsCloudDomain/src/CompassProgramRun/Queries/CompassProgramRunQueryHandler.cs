/*
 * Serves read queries for compass program runs. It fetches one run or a page of runs from the
 * reader and fills in calculated properties, filters blob summaries by modification date, reports
 * whether a run has results, and assembles a full report. The report path reuses the by-id
 * handler, then gathers the matching program run, distributor, client, account and business
 * profile distributor details from other query handlers. It also resolves the run's product,
 * service and system ids into display models through distributor product and virtual item lookups
 * in the requested language. An id the run references that a lookup does not return raises
 * ObjectNotFoundException instead of being skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries
{
    /// <summary>
    /// Holds no state beyond the injected collaborators. Each public HandleAsync validates its ids,
    /// reads through the compass program run reader, and then post-processes or enriches what it
    /// gets back.
    /// </summary>
    [SuppressMessage("ReSharper", "ExcessiveIndentation", Justification = "Special case")]
    public class CompassProgramRunQueryHandler : ICompassProgramRunQueryHandler
    {
        /// <summary>
        /// Only source of stored compass runs, pages and blob summaries; every other collaborator
        /// is used solely to enrich the report.
        /// </summary>
        private readonly ICompassProgramRunReader compassProgramRunReader;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IDosageTypeQueryHandler dosageTypeQueryHandler;
        private readonly IDosageIntervalQueryHandler dosageIntervalQueryHandler;
        /// <summary>
        /// Turns loaded distributor products into display summaries for the report's product list,
        /// keyed by the summary Id.
        /// </summary>
        private readonly DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter;
        private readonly IDistributorQueryHandler distributorQueryHandler;

        public CompassProgramRunQueryHandler(
            ICompassProgramRunReader compassProgramRunReader,
            IAccountQueryHandler accountQueryHandler,
            IClientQueryHandler clientQueryHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IDosageTypeQueryHandler dosageTypeQueryHandler,
            IDosageIntervalQueryHandler dosageIntervalQueryHandler,
            DistributorProductToDisplaySummaryConverter distributorProductToDisplaySummaryConverter,
            IDistributorQueryHandler distributorQueryHandler
        )
        {
            this.compassProgramRunReader = compassProgramRunReader;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
            this.distributorProductToDisplaySummaryConverter = distributorProductToDisplaySummaryConverter;
            this.distributorQueryHandler = distributorQueryHandler;
        }
      
        /// <inheritdoc/>
        public async Task<CompassProgramRunModel> HandleAsync(
            CompassProgramRunGetByIdQuery query,
            CancellationToken cancellationToken = default

        )
        {
            // Both ids are checked before the reader is called, so an empty AccountId or Id fails
            // without touching storage.
            RequiredStringValidator.Validate(query.AccountId, nameof(CompassProgramRunGetByIdQuery.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(CompassProgramRunGetByIdQuery.Id));

            var item = await this.compassProgramRunReader.HandleAsync(
                    query,
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // The calculator's return value is not used, so the calculated properties end up on
            // this same instance that is returned.
            CompassProgramRunPropertyCalculator.AddProperties(
                item
            );

            return item;
        }

        /// <inheritdoc/>
        public async Task<PagedResult<CompassProgramRunModel>> HandleAsync(
            CompassProgramRunGetAllQuery query,
            CancellationToken cancellationToken = default)
        {

            RequiredStringValidator.Validate(query.AccountId, nameof(CompassProgramRunGetAllQuery.AccountId));

      
            var results = await this.compassProgramRunReader.HandleAsync(
                    query,
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);


            // A null or empty page is handed back exactly as the reader produced it, so callers
            // can still receive a null Items.
            if (results.Items == null || !results.Items.Any())
            {
                return results;
            }

            // Each item on the page gets the same calculated properties as a single run fetched by
            // id.
            foreach (var item in results.Items)
            {
                CompassProgramRunPropertyCalculator.AddProperties(
                    item
                );

            }

            return results;
        }


        /// <inheritdoc/>
        public async Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(
            CompassProgramRunGetAllSummariesQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(CompassProgramRunGetAllSummariesQuery.AccountId));

            var results = await this.compassProgramRunReader.HandleAsync(
                    query,
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // The date filter runs in memory on the page the reader already returned. The page can
            // therefore end up with fewer items than requested, while the reader's paging data is
            // left untouched. The bound is inclusive and undated items are dropped: with a bound
            // of 10:00, an item modified at 10:00 stays, while items at 09:59 or with a null date
            // are removed.
            if (query.BlobModifiedOnOrAfter != null && results.Items != null)
            {
                results.Items = results.Items.Where(
                        i => i.BlobLastModifiedDate != null && i.BlobLastModifiedDate >= query.BlobModifiedOnOrAfter)
                    .ToList();
            }

            return results;
        }

        /// <inheritdoc/>
        public async Task<CompassProgramRunReportModel> HandleAsync(CompassProgramRunGetReportQuery query, CancellationToken cancellationToken = default)
        {
            // Going through the by-id handler means the report gets the same id validation and
            // calculated properties as a plain fetch.
            var baseResult = await HandleAsync(
                new CompassProgramRunGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);

            // A run with no Results has not been scored yet; the has-report query checks this same
            // condition.
            if (baseResult.Results == null)
            {
                throw new InvalidOperationException("Cannot get the report if results have not been generated.");
            }

            // The same Id is looked up as a general program run, which supplies the start date and
            // the remote professional products flag.
            var programRun = await this.programRunQueryHandler.HandleAsync(
                new ProgramRunGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id,
                },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);

            // The distributor comes from the run's own settings, not from the query, so the report
            // always shows the distributor the run was scored against.
            var distributor = await this.distributorQueryHandler.HandleAsync(
                new Distributor.Queries.DistributorGetByIdQuery
                {
                    Id = baseResult.Settings.DistributorId
                },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);

            CompassProgramRunReportModel model = new CompassProgramRunReportModel
            {
                Id = baseResult.Id,
                AggregateInfo = baseResult.AggregateInfo,
                ETag = baseResult.ETag
            };
            // The client must be loaded before the account query, because that query is keyed by
            // the client's Id and ParentId.
            model.Client = await this.clientQueryHandler.HandleAsync(
                new ClientGetByIdQuery
                {
                    AccountId = baseResult.AccountId,
                    Id = baseResult.ClientId,
                },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);
            model.Account = await this.programRunQueryHandler.HandleAsync(new ProgramRunReportAccountQuery
            {
                AccountId = baseResult.AccountId,
                ClientId = model.Client.Id,
                ClientParentId = model.Client.ParentId
            }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            model.DistributorId = baseResult.Settings.DistributorId;
            model.Distributor = distributor;
            model.CompositeScore = baseResult.Results.CompositeScore;
            model.ProjectedCompositeScore = baseResult.Results.ProjectedCompositeScore;
            // The product list merges the products the engines scored with the manually added
            // shopping list, sorted by the run's sort setting.
            model.Products = await GetReportProductsAsync(
                baseResult.Results.Products,
                baseResult.ShoppingListManuallyAdded,
                baseResult.Settings.Sort,
                baseResult.Settings.DistributorId,
                query.Language,
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);
            model.ShoppingList = baseResult.ShoppingList;
            model.ShoppingListManuallyAdded = baseResult.ShoppingListManuallyAdded;
            model.ShoppingListCombined = baseResult.ShoppingListCombined;
            model.Note = baseResult.Note;
            model.Settings = baseResult.Settings;
            // A program run without an explicit StartDate falls back to the date its record was
            // created.
            model.StartDate = programRun.StartDate ?? programRun.AggregateInfo.CreatedDate;
            model.RemoteShowProfessionalProducts = programRun.RemoteShowProfessionalProducts;
            // The distributor info details query only runs when the account has a business profile
            // with distributor info; otherwise the field is null.
            model.BusinessProfileDistributorInfoDetails = model.Account?.BusinessProfile?.DistributorInfo == null
                ? null
                : await this.programRunQueryHandler.HandleAsync(new ProgramRunReportBusinessProfileDistributorInfoDetailsQuery
                {
                    DistributorId = model.Account.BusinessProfile.DistributorInfo.DistributorId,
                    RankId = model.Account.BusinessProfile.DistributorInfo.RankId
                }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            model.Version = baseResult.Results.Version;
            model.SelectedServiceIds = baseResult.SelectedServiceIds;
            model.SelectedSystemIds = baseResult.SelectedSystemIds;
            // Services and Systems come back null, not empty, when the results hold no entries of
            // that kind.
            model.Services = await GetReportServicesAsync(baseResult.Results.Services, query.Language, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            model.Systems = await GetReportSystemsAsync(baseResult.Results, query.Language, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            
            return model;
        }

        /// <summary>
        /// Resolves systems and their stressors with one virtual item query and keeps the order in
        /// which the results list the systems.
        /// </summary>
        private async Task<IEnumerable<CompassProgramRunReportSystemModel>> GetReportSystemsAsync(
            CompassProgramRunResultsModel results,
            string language,
            CancellationToken cancellationToken)
        {
            if (results.Systems == null || !results.Systems.Any())
            {
                return null;
            }

            // System ids and stressor ids share one set so a single query loads them all. For
            // example, systems A and B with stressors B and C request A, B and C once each.
            var virtualItemIds = new HashSet<string>(
                results.Systems.Select(s => s.Id)
            );

            var stressorsIds = results.Systems.Where(s => s.Stressors != null)
                    .SelectMany(s =>
                        s.Stressors.Select(st => st.Id)
                    )
                    .ToList();

            virtualItemIds.UnionWith(stressorsIds);

            var virtualItemResult = await virtualItemQueryHandler.HandleAsync(
                new VirtualItemGetAllQuery
                {
                    Paged = false,
                    Ids = virtualItemIds.ToList(),
                    Language = language
                }, cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);

            // A null Items gives an empty dictionary, which makes the first system throw not
            // found. Duplicate ids in the result would make ToDictionary throw.
            Dictionary<string, VirtualItemModel> virtualItemDictionary =
                virtualItemResult.Items?.ToDictionary(v => v.Id) ?? new Dictionary<string, VirtualItemModel>();

            List<CompassProgramRunReportSystemModel> systems = new List<CompassProgramRunReportSystemModel>();
            foreach (var system in results.Systems)
            {
                // Every system must resolve to a virtual item; one missing id fails the whole
                // report instead of dropping that system.
                if (!virtualItemDictionary.ContainsKey(system.Id))
                {
                    throw new ObjectNotFoundException(
                        $"Virtual Item {system.Id} not found"
                    );
                }
                // Stressor names and the ranked product ids for the system are attached here, both
                // reusing data already loaded.
                systems.Add(new CompassProgramRunReportSystemModel
                {
                    VirtualItem = ConvertToVirtualItemDisplaySummary(virtualItemDictionary[system.Id]),
                    Score = system.Score,
                    BaseScore = system.BaseScore,
                    Stressors = GetSystemStressors(system.Stressors, virtualItemDictionary),
                    Type = system.Type,
                    DistributorProductIds = GetSystemDistributorProductIds(system.Id, results.Products)
                });
            }

            return systems;

        }

        /// <summary>
        /// Lists the distributor product ids of the products that scored this system, highest
        /// system score first. For example, if P1 scores 3 and P2 scores 7 for system S, the result
        /// is P2 then P1. Single throws if one product carries two scores for the same system id.
        /// </summary>
        private IEnumerable<string> GetSystemDistributorProductIds(
            string systemId,
            IEnumerable<CompassProgramRunResultsProductModel> products)
        {
            if ( products == null || !products.Any())
            {
                return null;
            }

            var systemProducts = products.Where(p =>
                    p.SystemScores != null
                    &&
                    p.SystemScores.Any(s => s.Id == systemId))
                .ToList();

           // No matching product gives null rather than an empty sequence, in line with the other
           // report helpers.
           if (systemProducts == null || !systemProducts.Any())
            {
                return null;
            }

            var orderedSystemProducts = systemProducts.OrderByDescending(p => p.SystemScores.Single(s => s.Id == systemId).Score)
                .ToList();

            // The projection is deferred but runs over a list that has already been built, so
            // later enumeration sees a fixed order.
            return orderedSystemProducts.Select(p => p.DistributorProductId);
        }

        /// <summary>
        /// Maps stressor ids to names using the dictionary GetReportSystemsAsync already loaded, so
        /// no extra query is made. Null or empty input gives null.
        /// </summary>
        private IEnumerable<CompassProgramRunReportSystemStressorModel> GetSystemStressors(
            IEnumerable<CompassProgramRunResultsSystemStressorModel> stressors,
            Dictionary<string, VirtualItemModel> virtualItemDictionary)
        {
            if (stressors == null || !stressors.Any())
            {
                return null;
            }

            var results = new List<CompassProgramRunReportSystemStressorModel>();

            foreach (var stressor in stressors)
            {
                // A stressor missing from the loaded virtual items fails the report, just as a
                // missing system does.
                if (!virtualItemDictionary.ContainsKey(stressor.Id))
                {
                    throw new ObjectNotFoundException(
                        $"Virtual Item {stressor.Id} not found"
                    );
                }

                // Only Id and Name are carried over for a stressor, unlike systems and services,
                // which get the full display summary.
                results.Add(new CompassProgramRunReportSystemStressorModel
                {
                    Id = stressor.Id,
                    Name = virtualItemDictionary[stressor.Id].Name
                });
            }
            return results;

        }

        /// <summary>
        /// Loads the virtual items for the scored services in one query and pairs each with its
        /// score, keeping input order.
        /// </summary>
        private async Task<IEnumerable<CompassProgramRunReportServiceModel>> GetReportServicesAsync(
            IEnumerable<CompassProgramRunResultsServiceModel> services,
            string language,
            CancellationToken cancellationToken = default
            )
        {
            if (services == null || !services.Any())
            {
                return null;
            }
            // Service ids are not de-duplicated before the query. A service id that appears twice
            // is requested twice and also yields two output entries.
            var virtualItemResult = await this.virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
            {
                Paged = false,
                Ids = services.Select(p => p.Id).ToList(),
                Language = language
            }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            Dictionary<string, VirtualItemModel> virtualItemDictionary =
                virtualItemResult.Items?.ToDictionary(v => v.Id) ?? new Dictionary<string, VirtualItemModel>();

            // Despite its name this is a list, and it keeps the services in the order the results
            // gave them.
            List<CompassProgramRunReportServiceModel> serviceDictionary = new List<CompassProgramRunReportServiceModel>();
            foreach (var service in services)
            {
                if (!virtualItemDictionary.ContainsKey(service.Id))
                {
                    throw new ObjectNotFoundException(
                        $"Virtual Item {service.Id} not found"
                    );
                }
                serviceDictionary.Add(new CompassProgramRunReportServiceModel
                {
                    VirtualItem = ConvertToVirtualItemDisplaySummary(virtualItemDictionary[service.Id]),
                    Score = service.Score
                });
            }
            return serviceDictionary;
        }

        /// <inheritdoc/>
        public async Task<ProgramRunHasReportModel> HandleAsync(CompassProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default)
        {
            // Reuses the by-id handler, so the same id validation applies and the answer depends
            // only on whether Results has been generated.
            var run = await HandleAsync(new CompassProgramRunGetByIdQuery()
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);

            return new ProgramRunHasReportModel()
            {
                AccountId = run.AccountId,
                Id = run.Id,
                HasReport = run.Results != null
            };
        }

        /// <summary>
        /// Builds the report product list from scored products plus manual shopping list ids. It
        /// loads all distributor products in one query, gives manual-only products zero scores, and
        /// then sorts by the chosen setting.
        /// </summary>
        private async Task<IEnumerable<CompassProgramRunReportProductModel>> GetReportProductsAsync(
            IEnumerable<CompassProgramRunResultsProductModel> products,
            IEnumerable<string> shoppingListManuallyAdded,
            AccountSettingsCompassSortEnum sort,
            string distributorId,
            string language,
            CancellationToken cancellationToken = default
            )
        {
            // The distributor id is required even when both lists are empty, so a run without a
            // distributor fails here first.
            RequiredStringValidator.Validate(distributorId, nameof(distributorId));

            // When there are no products to be had
            if ((products == null || !products.Any())
                && (shoppingListManuallyAdded == null || !shoppingListManuallyAdded.Any()))
            {
                // With nothing scored and nothing added by hand, the result is an empty list
                // rather than null, unlike the service and system helpers.
                return new List<CompassProgramRunReportProductModel>();
            }

            // The set merges scored and manual ids without repeats. Scored P1 and P2 with manual
            // P2 and P3 give one query for P1, P2 and P3.
            var productIds = new HashSet<string>();
            if (products != null && products.Any())
            {
                productIds.UnionWith(
                    products.Select(p => p.DistributorProductId).ToList());
            }
            if (shoppingListManuallyAdded != null && shoppingListManuallyAdded.Any())
            {
                productIds.UnionWith(shoppingListManuallyAdded);
            }
            // Load all the output product definition data to support
            // the product list that was returned by the CompassProgramRun engines
            var productResult = await this.distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
            {
                Paged = false,
                // load data for all products
                Ids = productIds.ToList(),
                DistributorId = distributorId,
                Language = language
            }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // This dictionary decides which manual-only products appear, since the later loop
            // walks only products the query actually returned.
            Dictionary<string, DistributorProductModel> productDictionary = productResult.Items.ToDictionary(p => p.Id);

            // Now load up a generic list of all the products so we can complete 
            List<CompassProgramRunReportProductModel> list = new List<CompassProgramRunReportProductModel>();
            // Null summaries from the converter are dropped, so a scored product the converter
            // cannot summarize is reported as not found below.
            var productsConverted = (await distributorProductToDisplaySummaryConverter
                .ConvertAllToDisplaySummaryAsync(productDictionary.Values, language)
                .ConfigureAwait(continueOnCapturedContext: false)
                ).Where(p => p != null)
                .ToDictionary(p => p.Id);

            if (products != null && products.Any())
            {
                foreach (var product in products)
                {
                    // Every scored product must have a display summary; a missing one fails the
                    // report and names both the distributor and the product id.
                    if (!productsConverted.ContainsKey(product.DistributorProductId))
                    {
                        throw new ObjectNotFoundException(
                            $"Distributor Product {distributorId}.{product.DistributorProductId} not found"
                        );
                    }

                    list.Add(new CompassProgramRunReportProductModel
                    {
                        DistributorProduct = productsConverted[product.DistributorProductId],
                        Emotional = product.Emotional,
                        Energetic = product.Energetic,
                        Functional = product.Functional,
                        Score = product.Score,
                        Main = product.Main,
                        SystemScores = product.SystemScores
                    });
                }
            }

            // Tracks which products already have a scored entry so that manual ones are not listed
            // twice.
            var addedProductIds = new HashSet<string>();
            if (list.Any())
            {
                addedProductIds
                    .UnionWith(list.Select(p => p.DistributorProduct.Id));
            }


            // Products the query returned that the engines did not score are appended with zero
            // scores and Main false. In the P1, P2, P3 example only P3 is appended, because P2
            // already has a scored entry.
            foreach (var pm in productDictionary.Values)
            {
                if (!addedProductIds.Contains(pm.Id))
                {
                    list.Add(new CompassProgramRunReportProductModel
                    {
                        DistributorProduct = productsConverted[pm.Id],
                        Emotional = 0,
                        Energetic = 0,
                        Functional = 0,
                        Score = 0,
                        Main = false,
                        SystemScores = null
                    });
                }
            }

            // Sort products according to preference
            switch (sort)
            {
                // LINQ ordering is stable, so equal keys keep their current order: scored products
                // in engine order first, then manual-only ones.
                case AccountSettingsCompassSortEnum.Name:
                    list = list.OrderBy(i => i.DistributorProduct.Name).ToList();
                    break;
                // The higher score comes first, so zero-scored manual additions sink below every
                // product with a positive score.
                case AccountSettingsCompassSortEnum.Score:
                    list = list.OrderByDescending(i => i.Score).ToList();
                    break;
                case AccountSettingsCompassSortEnum.Emotional:
                    list = list.OrderByDescending(i => i.Emotional).ToList();
                    break;
                case AccountSettingsCompassSortEnum.Energetic:
                    list = list.OrderByDescending(i => i.Energetic).ToList();
                    break;
                case AccountSettingsCompassSortEnum.Functional:
                    list = list.OrderByDescending(i => i.Functional).ToList();
                    break;
                // A sort value outside the five handled cases fails the report instead of
                // returning an unsorted list.
                default:
                    throw new ArgumentOutOfRangeException(nameof(sort), sort, null);
            }

            return list;
        }

        /// <summary>
        /// Copies only the display fields of a virtual item into the summary used for report
        /// systems and services.
        /// </summary>
        private static VirtualItemDisplaySummaryModel
            ConvertToVirtualItemDisplaySummary(VirtualItemModel model)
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
    }
}
