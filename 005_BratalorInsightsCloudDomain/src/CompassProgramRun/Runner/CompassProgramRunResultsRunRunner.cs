/*
 * Computes the scored results of a compass program run and stores them on the run's aggregate.
 * RunAsync reads the run, checks that its results run is Running, and takes the client signature
 * from the linked spark scan, which every score is measured against. It then loads the three-level
 * virtual item hierarchy under the configured root items, the services, the system collections and
 * the filtered distributor products. From these it builds composite, system, product and service
 * results with ResultCalculator. Any exception raised while building results is written to the
 * aggregate as a results-run error. Otherwise the results are applied, the results run is marked
 * completed, and the matching program run is marked completed as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.AccountService.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Runner
{
    /// <summary>
    /// Stateless apart from its injected handlers, so one instance can serve several runs; every
    /// per-run value lives in locals and parameters of RunAsync.
    /// </summary>
    public class CompassProgramRunResultsRunRunner
    {
        /// <summary>
        /// Supplies the three root virtual item ids (emotional, energetic, functional) that
        /// GetRootVirtualItemsAsync validates and loads, and that GetCompositeScore and
        /// GetProductResults index into the root dictionary.
        /// </summary>
        private readonly ICompassProgramRunConfig config;

        private readonly Bratalor.Insights.Cloud.Domain.VirtualItem.Queries.IVirtualItemQueryHandler virtualItemQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries.IDistributorProductQueryHandler distributorProductQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.SparkScan.Queries.ISparkScanQueryHandler sparkScanQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries.IInventoryProductQueryHandler inventoryProductQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.Contraindication.Queries.IContraindicationQueryHandler contraindicationQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries.IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.IProgramRunCommandHandler programRunCommandHandler;

        private readonly Bratalor.Insights.Cloud.Domain.AccountService.Queries.IAccountServiceQueryHandler accountServiceQueryHandler;

        private readonly Bratalor.Insights.Cloud.Domain.Vector.Queries.IVectorQueryHandler vectorQueryHandler;

        /// <summary>
        /// Used only for the first read of the run; every write goes through the repository below.
        /// </summary>
        private readonly Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure.ICompassProgramRunReader compassProgramRunReader;

        /// <summary>
        /// Loads the aggregate by account, id and the ETag from the first read, then persists
        /// changes applied to it; used both in the error path and the success path of RunAsync.
        /// </summary>
        private readonly Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure.ICompassProgramRunRepository compassProgramRunRepository;

        /// <summary>
        /// Only stores the dependencies; nothing is queried until RunAsync is called.
        /// </summary>
        public CompassProgramRunResultsRunRunner(Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure.ICompassProgramRunReader compassProgramRunReader, Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure.ICompassProgramRunRepository compassProgramRunRepository, Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure.ICompassProgramRunConfig config, Bratalor.Insights.Cloud.Domain.VirtualItem.Queries.IVirtualItemQueryHandler virtualItemQueryHandler, Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries.IDistributorProductQueryHandler distributorProductQueryHandler, Bratalor.Insights.Cloud.Domain.SparkScan.Queries.ISparkScanQueryHandler sparkScanQueryHandler, Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries.IInventoryProductQueryHandler inventoryProductQueryHandler, Bratalor.Insights.Cloud.Domain.Contraindication.Queries.IContraindicationQueryHandler contraindicationQueryHandler, Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries.IQuestionnaireResultQueryHandler questionnaireResultQueryHandler, Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.IProgramRunCommandHandler programRunCommandHandler, Bratalor.Insights.Cloud.Domain.AccountService.Queries.IAccountServiceQueryHandler accountServiceQueryHandler, Bratalor.Insights.Cloud.Domain.Vector.Queries.IVectorQueryHandler vectorQueryHandler)
        {
            this.compassProgramRunReader = compassProgramRunReader;
            this.compassProgramRunRepository = compassProgramRunRepository;
            this.config = config;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.inventoryProductQueryHandler = inventoryProductQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunCommandHandler = programRunCommandHandler;
            this.accountServiceQueryHandler = accountServiceQueryHandler;
            this.vectorQueryHandler = vectorQueryHandler;
        }

        /// <summary>
        /// Either records a results-run error or writes the results and completes the run; the two
        /// preconditions below are thrown before the try block, so they reach the caller and
        /// nothing is written to the aggregate.
        /// </summary>
        public async System.Threading.Tasks.Task RunAsync(CompassProgramRunIdentifier identifier, System.Threading.CancellationToken cancellationToken = default)
        {
            var run = await compassProgramRunReader.HandleAsync(new CompassProgramRunGetByIdQuery()
            {
                AccountId = identifier.AccountId,
                Id = identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // A run without a results run has nothing to fill in, and the later state check would
            // dereference it.
            if (run.ResultsRun == null)
            {
                throw new System.InvalidOperationException("Cannot run if ResultsRun is null");
            }

            // Only a results run that is currently Running may be computed, so a completed or
            // failed results run is not overwritten.
            if (run.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Running)
            {
                throw new System.InvalidOperationException("Cannot run if ResultsRun.State is not Running");
            }

            // The settings on the results run take precedence; the run's own settings are used
            // only when those are null, and the chosen value is also what gets stored with the
            // results.
            var settings = run.ResultsRun.Settings ?? run.Settings;
            var clientContext = run.ClientContext;

            // Created outside the try block so the success branch below can apply it; its fields
            // are filled only if every step inside the try succeeds.
            var resultsCreateRequest = new CompassProgramRunResultsCreateRequest();

            try
            {
                // The scan's client signature is the first argument of every ResultCalculator call
                // in this class.
                var sparkScan = await sparkScanQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.SparkScan.Queries.SparkScanGetByIdQuery()
                {
                    AccountId = run.AccountId,
                    ClientId = run.ClientId,
                    Id = run.SparkScanId,
                }, cancellationToken).ConfigureAwait(false);

                // Throwing here lands in the catch below, so an empty signature is recorded as a
                // results-run error instead of producing scores.
                if (string.IsNullOrEmpty(sparkScan.ClientSignature))
                {
                    throw new System.InvalidOperationException("Spark Scan ClientSignature cannot be empty.");
                }

                // Three levels: the configured roots, the items whose collections include a root,
                // and the items whose collections include one of those primaries. Each level is
                // keyed by Id, so ToDictionary throws on a duplicate id, and that exception is
                // recorded as a run error.
                var rootVirtualItems = (await GetRootVirtualItemsAsync(cancellationToken).ConfigureAwait(false))?.ToDictionary(i => i.Id) ?? new Dictionary<string, VirtualItemModel>();
                var primaryVirtualItems = (await GetCollectionItemsAsync(rootVirtualItems.Keys, cancellationToken).ConfigureAwait(false))?.ToDictionary(i => i.Id) ?? new Dictionary<string, VirtualItemModel>();
                var secondaryVirtualItems = (await GetCollectionItemsAsync(primaryVirtualItems.Keys, cancellationToken).ConfigureAwait(false))?.ToDictionary(i => i.Id) ?? new Dictionary<string, VirtualItemModel>();

                // Needs all three levels loaded first, because root scores blend in the averaged
                // primary scores, and those blend in their secondary scores.
                resultsCreateRequest.CompositeScore = GetCompositeScore(rootVirtualItems, primaryVirtualItems, secondaryVirtualItems, sparkScan.ClientSignature);

                // The version is null when the run has no questionnaire results or none with this
                // id; SingleOrDefault throws if two entries share the id. A null version skips
                // contraindication filtering in GetProductsAsync.
                var contraindicationQuestionnaireResultVersion = run.QuestionnaireResults?.SingleOrDefault(q => q.Id == "contraindication")?.Version;

                // May return null, either when services are switched off or when none remain after
                // filtering; GetServiceResults then returns null.
                var serviceVirtualItems = await GetServiceVirtualItemsAsync(run.AccountId, clientContext, settings, cancellationToken).ConfigureAwait(false);

                var foundationalSystems = await GetSpecialCollectionAsync(clientContext, VirtualItemSpecialCollectionEnum.FoundationalSystems, cancellationToken).ConfigureAwait(false);
                var lifestyleAreas = await GetSpecialCollectionAsync(clientContext, VirtualItemSpecialCollectionEnum.LifestyleAreas, cancellationToken).ConfigureAwait(false);
                // An item that sits in both special collections is kept only as foundational, so
                // it gets one system result and one product system score, not two.
                lifestyleAreas = RemoveFoundationalFromLifestyle(lifestyleAreas, foundationalSystems);

                // The products here have already been filtered by distributor, category, region,
                // inventory and contraindications; the list may be empty but is never null.
                var products = await GetProductsAsync(run.AccountId, run.ClientId, settings, clientContext, contraindicationQuestionnaireResultVersion, cancellationToken).ConfigureAwait(false);

                // Maps each system id to the product ids linked to it by a vector.
                // GetProductResults uses the map to decide which systems get a score for each
                // product.
                var systemProductVetors = await GetSystemProductVectorsAsync(products, foundationalSystems, lifestyleAreas).ConfigureAwait(false);

                resultsCreateRequest.Systems = await GetSytemResultsAsync(foundationalSystems, lifestyleAreas, clientContext, sparkScan.ClientSignature).ConfigureAwait(false);
                resultsCreateRequest.Products = GetProductResults(products, rootVirtualItems, settings, foundationalSystems, lifestyleAreas, sparkScan.ClientSignature, systemProductVetors);
                // Services are scored on their own signatures only, independent of the root
                // hierarchy and of products.
                resultsCreateRequest.Services = GetServiceResults(serviceVirtualItems, sparkScan.ClientSignature);
            }
            catch (System.Exception ex)
            {
                // Error path: reloads the aggregate with the ETag from the first read and applies
                // an error carrying the full exception text, including the stack trace.
                var runResults = await compassProgramRunRepository.LoadAsync(new Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.CompassProgramRunIdentifier()
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag,
                }, cancellationToken).ConfigureAwait(false);

                runResults.Aggregate.Apply(new CompassProgramRunResultsRunErrorRequest()
                {
                    Error = ex.ToString()
                });

                // Reassigning run makes the state check below read the model returned after the
                // error was applied, so results are written only if that state still reads
                // Running.
                run = await compassProgramRunRepository.UpdateAsync(runResults, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // With no exception, run is still the model read at the start and its state was
            // checked to be Running, so this branch writes the results.
            if (run.ResultsRun.State == CompassProgramRunResultsRunStateEnum.Running)
            {
                var runResults = await compassProgramRunRepository.LoadAsync(new Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.CompassProgramRunIdentifier()
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag,
                }, cancellationToken).ConfigureAwait(false);

                // The results change is applied before the completed request, so the aggregate
                // holds the results and settings by the time the results run is marked completed.
                runResults.Aggregate.Apply(new Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests.CompassProgramRunChangeResultsRequest()
                {
                    Settings = settings,
                    Results = resultsCreateRequest,
                });

                runResults.Aggregate.Apply(new CompassProgramRunResultsRunCompletedRequest());

                // The run's results are saved before the separate program-run command, so a
                // failure in that command leaves the results already stored.
                await compassProgramRunRepository.UpdateAsync(runResults, cancellationToken: cancellationToken).ConfigureAwait(false);

                // mark the program run as completed
                await programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest>(new Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.ProgramRunIdentifier(identifier.AccountId, identifier.Id), new ProgramRunMarkCompletedIfNotCompleteRequest()), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Builds a system-id to product-id-set map from stored vectors. Example: a vector between
        /// system S1 and product P7, with both ids present in the current sets, gives map["S1"] =
        /// {P7}. Vectors whose ends match no current system and product pair are ignored. The
        /// method returns an empty map early when there are no products, no system ids, or no
        /// vectors.
        /// </summary>
        private async Task<Dictionary<string, System.Collections.Generic.HashSet<string>>> GetSystemProductVectorsAsync(IEnumerable<DistributorProductModel> products, IEnumerable<VirtualItemModel> foundationalSystems, IEnumerable<VirtualItemModel> lifestyleAreas)
        {
            Dictionary<string, System.Collections.Generic.HashSet<string>> systemProductVetors = new Dictionary<string, System.Collections.Generic.HashSet<string>>();

            if(products == null || !products.Any())
            {
                return systemProductVetors;
            }

            // Only products that survived GetProductsAsync filtering count, so vectors to
            // filtered-out products drop out in GetVectorDistributorProductId.
            System.Collections.Generic.HashSet<string> productIdHashSet = new System.Collections.Generic.HashSet<string>(products.Select(p => p.Id));
            System.Collections.Generic.HashSet<string> systemIdHashSet = new System.Collections.Generic.HashSet<string>();
            if(foundationalSystems != null && foundationalSystems.Any())
            {
                systemIdHashSet.UnionWith(foundationalSystems.Select(s => s.Id));
            }

            if (lifestyleAreas != null && lifestyleAreas.Any())
            {
                systemIdHashSet.UnionWith(lifestyleAreas.Select(s => s.Id));
            }

            if (!systemIdHashSet.Any())
            {
                return systemProductVetors;
            }

            // Vectors are fetched by the generated item ids of the current products, built from
            // each product's distributor id and product id.
            IEnumerable<Vector.Models.VectorModel> vectors = (await vectorQueryHandler.HandleAsync(new VectorGetAllQuery() { ItemIds = products.Select(p => VectorItemIdGenerator.Generate(new DistributorProductIdentifier(p.DistributorId, p.Id))), Paged = false }).ConfigureAwait(false)).Items;

            if (vectors == null || !vectors.Any())
            {
                return systemProductVetors;
            }


            foreach (var vector in vectors)
            {
                // Either end of a vector may be the system, so both ids are parsed and tested in
                // turn.
                object item1Id = VectorItemIdParser.Parse(vector.Item1Id);
                object item2Id = VectorItemIdParser.Parse(vector.Item2Id);

                object targetId = null;

                // Item1 is tested first; if it is a listed system, item2 is taken as the product
                // side even if item2 is also a system id.
                string systemId = GetVectorSystemId(item1Id, systemIdHashSet);

                if (systemId != null)
                {
                    targetId = item2Id;
                }
                else
                {
                    systemId = GetVectorSystemId(item2Id, systemIdHashSet);

                    if (systemId == null)
                    {
                        continue;
                    }

                    targetId = item1Id;
                }

                // The other end must parse as a distributor product in the current set; otherwise
                // the pair is skipped without an entry.
                string productId = GetVectorDistributorProductId(targetId, productIdHashSet);

                if (productId != null)
                {
                    // The per-system HashSet keeps each product once, even if several vectors link
                    // the same pair.
                    if (!systemProductVetors.ContainsKey(systemId))
                    {
                        systemProductVetors.Add(systemId, new System.Collections.Generic.HashSet<string>() { productId });
                    }
                    else
                    {
                        systemProductVetors[systemId].Add(productId);
                    }
                }
            }

            return systemProductVetors;
        }

        /// <summary>
        /// Returns the id only when the parsed object is a VirtualItemIdentifier whose Id is in the
        /// set; any other type or an unknown id gives null.
        /// </summary>
        private string GetVectorSystemId(object itemId, System.Collections.Generic.HashSet<string> idHashSet)
        {
            if(itemId is VirtualItemIdentifier)
            {
                VirtualItemIdentifier id = (VirtualItemIdentifier)itemId;

                if (idHashSet.Contains(id.Id))
                {
                    return id.Id;
                }
            }

            return null;
        }

        /// <summary>
        /// Same test as GetVectorSystemId, but for a DistributorProductIdentifier in the product id
        /// set.
        /// </summary>
        private string GetVectorDistributorProductId(object itemId, System.Collections.Generic.HashSet<string> idHashSet)
        {
            if (itemId is DistributorProductIdentifier)
            {
                DistributorProductIdentifier id = (DistributorProductIdentifier)itemId;

                if (idHashSet.Contains(id.Id))
                {
                    return id.Id;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the input unchanged, possibly null, when either collection is null or empty;
        /// otherwise returns a materialized list of the lifestyle areas whose ids are not
        /// foundational.
        /// </summary>
        private IEnumerable<VirtualItemModel> RemoveFoundationalFromLifestyle(IEnumerable<VirtualItemModel> lifestyleAreas, IEnumerable<VirtualItemModel> foundationalSystems)
        {
            if(lifestyleAreas == null || !lifestyleAreas.Any())
            {
                return lifestyleAreas;
            }

            if (foundationalSystems == null || !foundationalSystems.Any())
            {
                return lifestyleAreas;
            }

            System.Collections.Generic.HashSet<string> foundationalIds = new System.Collections.Generic.HashSet<string>();

            foundationalIds.UnionWith(foundationalSystems.Select(f => f.Id));

            return lifestyleAreas.Where(l => !foundationalIds.Contains(l.Id)).ToList();
        }

        /// <summary>
        /// Scores foundational systems, then lifestyle areas, one awaited query per system. The
        /// result is grouped by the Type enum value and ordered by ascending BaseScore within each
        /// group. A null input collection adds nothing.
        /// </summary>
        private async Task<IEnumerable<CompassProgramRunResultsSystemModel>> GetSytemResultsAsync(IEnumerable<VirtualItemModel> foundationalSystems, IEnumerable<VirtualItemModel> lifestyleAreas, ClientContextModel clientContext, string clientSignature)
        {
            List<CompassProgramRunResultsSystemModel> systems = new List<CompassProgramRunResultsSystemModel>();

            if (foundationalSystems != null)
            {
                foreach (var foundationalSystemVirtualItem in foundationalSystems)
                {
                    var systemResults = await GetSystemResultAsync(clientContext, clientSignature, foundationalSystemVirtualItem, CompassProgramRunResultsSystemTypeEunm.Foundational).ConfigureAwait(false);

                    systems.Add(systemResults);
                }
            }

            if (lifestyleAreas != null)
            {
                foreach (var lifestyleVirtualItem in lifestyleAreas)
                {
                    var systemResults = await GetSystemResultAsync(clientContext, clientSignature, lifestyleVirtualItem, CompassProgramRunResultsSystemTypeEunm.Lifestyle).ConfigureAwait(false);

                    systems.Add(systemResults);
                }
            }

            return systems.OrderBy(s => s.Type).ThenBy(s => s.BaseScore);
        }

        /// <summary>
        /// Stressors are the non-archived items in this system's collection, each scored on its own
        /// signature and sorted highest first. The system's Score starts equal to its BaseScore.
        /// </summary>
        private async Task<CompassProgramRunResultsSystemModel> GetSystemResultAsync(ClientContextModel clientContext, string clientSignature, VirtualItemModel systemVirtualItem, CompassProgramRunResultsSystemTypeEunm systemType)
        {
            var stressors = (await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery()
            {
                Paged = false,
                Archived = false,
                ClientContext = clientContext,
                CollectionIds = new string[] { systemVirtualItem.Id }
            }).ConfigureAwait(false)).Items?.Select(s =>
            {
                return new CompassProgramRunResultsSystemStressorModel()
                {
                    Id = s.Id,
                    Score = ResultCalculator.Calculate(clientSignature, s.Signature),
                };
            }).OrderByDescending(s => s.Score).ToList();

            // An empty stressor list is stored as null, not as an empty collection.
            if(stressors == null || !stressors.Any())
            {
                stressors = null;
            }

            double baseScore = ResultCalculator.Calculate(clientSignature, systemVirtualItem.Signature);

            return new CompassProgramRunResultsSystemModel()
            {
                Id = systemVirtualItem.Id,
                BaseScore = baseScore,
                Score = baseScore,
                Stressors = stressors,
                Type = systemType,
            };
        }

        /// <summary>
        /// Keeps at most seven services, the highest scored; it returns null rather than an empty
        /// list when there are none.
        /// </summary>
        private IEnumerable<CompassProgramRunResultsServiceModel> GetServiceResults(IEnumerable<VirtualItemModel> serviceVirtualItems, string clientSignature)
        {
            if (serviceVirtualItems == null || !serviceVirtualItems.Any())
            {
                return null;
            }

            return serviceVirtualItems.Select(s =>
             {
                 return new CompassProgramRunResultsServiceModel()
                 {
                     Id = s.Id,
                     Score = ResultCalculator.Calculate(clientSignature, s.Signature),
                 };
             })
                .OrderByDescending(s => s.Score).Take(7).ToList();
        }
        /// <summary>
        /// Returns null when services are switched off or none exist. When UseAccountServices is
        /// on, only services whose ids appear among the account's services are kept. An account
        /// with no services yields null, not the full service list.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetServiceVirtualItemsAsync(string accountId, ClientContextModel clientContext, AccountSettingsCompassModel settings, System.Threading.CancellationToken cancellationToken)
        {
            // Throws NullReferenceException if settings is null, and inside RunAsync's try that
            // becomes a recorded run error.
            if (!settings.IncludeServices)
            {
                return null;
            }

            var services = (await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery()
            {
                Archived = false,
                SpecialCollection = VirtualItemSpecialCollectionEnum.Services,
                ClientContext = clientContext,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false)).Items;

            if (services == null || !services.Any())
            {
                return null;
            }

            if (!settings.UseAccountServices)
            {
                return services;
            }

            var accountServices = (await accountServiceQueryHandler.HandleAsync(new AccountServiceGetAllQuery()
            {
                AccountId = accountId,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false)).Items;

            if (accountServices == null || !accountServices.Any())
            {
                return null;
            }

            System.Collections.Generic.HashSet<string> accountServiceIdHashSet = new System.Collections.Generic.HashSet<string>(
                accountServices.Select(s => s.Id)
                );

            // Matching is by id only; an account service whose id is not a current service is
            // ignored.
            services = services.Where(s => accountServiceIdHashSet.Contains(s.Id)).ToList();

            if (services == null || !services.Any())
            {
                return null;
            }

            return services;
        }
        /// <summary>
        /// Normalizes an empty result to null, and callers treat null as an absent collection.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetSpecialCollectionAsync(ClientContextModel clientContext, VirtualItemSpecialCollectionEnum specialCollection, System.Threading.CancellationToken cancellationToken)
        {
            var items = (await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery()
            {
                Archived = false,
                SpecialCollection = specialCollection,
                ClientContext = clientContext,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false)).Items;

            if (items == null || !items.Any())
            {
                return null;
            }

            return items;
        }
        /// <summary>
        /// The dictionary indexers would throw KeyNotFoundException for a missing root, but
        /// GetRootVirtualItemsAsync has already thrown ObjectNotFoundException for any configured
        /// id it did not find.
        /// </summary>
        private CompassProgramRunResultsCompositeScoreModel GetCompositeScore(Dictionary<string, VirtualItemModel> rootVirtualItems, Dictionary<string, VirtualItemModel> primaryVirtualItems, Dictionary<string, VirtualItemModel> secondaryVirtualItems, string clientSignature)
        {
            var compositeScores = new CompassProgramRunResultsCompositeScoreModel()
            {
                Emotional = GetRootScore(rootVirtualItems[config.EmotionalVirtualItemId], primaryVirtualItems, secondaryVirtualItems, clientSignature),
                Energetic = GetRootScore(rootVirtualItems[config.EnergeticVirtualItemId], primaryVirtualItems, secondaryVirtualItems, clientSignature),
                Functional = GetRootScore(rootVirtualItems[config.FunctionalVirtualItemId], primaryVirtualItems, secondaryVirtualItems, clientSignature),
            };

            // The adaptability index is derived only from the three composite scores just
            // computed, so it must come after them.
            compositeScores.AdaptabilityIndex = AdaptablityIndexScoreCalculator.GetAdaptabilityIndexScore(compositeScores.Emotional, compositeScores.Energetic, compositeScores.Functional);

            return compositeScores;
        }

        /// <summary>
        /// Averages the root's own score with the mean of its primary scores. Example: root 50 with
        /// primaries scoring 70 and 90 gives mean 80 and result (50 + 80) / 2 = 65. A root with no
        /// primaries returns its own score.
        /// </summary>
        private double GetRootScore(VirtualItemModel rootVirtualItem, Dictionary<string, VirtualItemModel> primaryVirtualItems, Dictionary<string, VirtualItemModel> secondaryVirtualItems, string clientSignature)
        {
            double score = ResultCalculator.Calculate(clientSignature, rootVirtualItem.Signature);

            // A primary counts for every root whose id is in its CollectionIds, so one item can
            // feed several roots.
            var primaryItems = primaryVirtualItems.Values.Where(i => i.CollectionIds != null && i.CollectionIds.Contains(rootVirtualItem.Id)).ToList();

            if (primaryItems == null || !primaryItems.Any())
            {
                return score;
            }
            double totalScore = 0;

            foreach (var primaryItem in primaryItems)
            {
                double primaryScore = GetPrimaryScore(primaryItem, secondaryVirtualItems, clientSignature);

                totalScore += primaryScore;
            }

            // primaryItems.Count is at least one here because the empty case returned above, so
            // there is no division by zero.
            double averagePrimaryScore = totalScore / primaryItems.Count;

            return (score + averagePrimaryScore) / 2;
        }

        /// <summary>
        /// Like GetRootScore one level down, but secondaries are scored only on their own
        /// signatures. Example: primary 30 with secondaries 50 and 70 gives mean 60 and result (30
        /// + 60) / 2 = 45.
        /// </summary>
        private double GetPrimaryScore(VirtualItemModel primaryVirtualItem, Dictionary<string, VirtualItemModel> secondaryVirtualItems, string clientSignature)
        {
            double score = ResultCalculator.Calculate(clientSignature, primaryVirtualItem.Signature);

            var items = secondaryVirtualItems.Values.Where(i => i.CollectionIds != null && i.CollectionIds.Contains(primaryVirtualItem.Id)).ToList();

            if (items == null || !items.Any())
            {
                return score;
            }
            double totalScore = 0;

            foreach (var item in items)
            {
                double secondaryScore = ResultCalculator.Calculate(clientSignature, item.Signature);
                totalScore += secondaryScore;
            }

            double averageSecondaryScore = totalScore / items.Count;

            return (score + averageSecondaryScore) / 2;
        }

        /// <summary>
        /// Returns an empty list without querying when there are no collection ids, so an empty
        /// root level makes the lower levels empty too; a null query result also becomes an empty
        /// list.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetCollectionItemsAsync(IEnumerable<string> collectionIds, System.Threading.CancellationToken cancellationToken = default)
        {
            if (collectionIds == null || !collectionIds.Any())
            {
                return new List<VirtualItemModel>();
            }

            var virtualItems = (await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery()
            {
                Archived = false,
                CollectionIds = collectionIds,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false)).Items;

            return virtualItems ?? new List<VirtualItemModel>();
        }

        /// <summary>
        /// Scores each product against the three roots, ranks them, marks the top ones as Main, and
        /// keeps each product's system scores only for systems where it ranks among the top few.
        /// Products that are neither Main nor among any system's top products are removed.
        /// </summary>
        private IEnumerable<CompassProgramRunResultsProductModel> GetProductResults(IEnumerable<DistributorProductModel> products, Dictionary<string, VirtualItemModel> rootVirtualItems, AccountSettingsCompassModel settings, IEnumerable<VirtualItemModel> foundationalSystems, IEnumerable<VirtualItemModel> lifestyleAreas, string clientSignature, Dictionary<string, System.Collections.Generic.HashSet<string>> systemProductVetors)
        {
            var productResults = new List<CompassProgramRunResultsProductModel>();

            if (products == null || !products.Any())
            {
                return productResults;
            }

            var vitrualItemSystems = new List<VirtualItemModel>();

            if(foundationalSystems != null)
            {
                vitrualItemSystems.AddRange(foundationalSystems);
            }

            if (lifestyleAreas != null)
            {
                vitrualItemSystems.AddRange(lifestyleAreas);
            }

            foreach (var product in products)
            {
                // Each dimension scores the root signature joined to the product signature with
                // ":" against the client signature, so products are judged in the context of each
                // root.
                var productResult = new CompassProgramRunResultsProductModel()
                {
                    DistributorProductId = product.Id,
                    Energetic = ResultCalculator.Calculate(clientSignature, rootVirtualItems[config.EnergeticVirtualItemId].Signature + ":" + product.Signature),
                    Emotional = ResultCalculator.Calculate(clientSignature, rootVirtualItems[config.EmotionalVirtualItemId].Signature + ":" + product.Signature),
                    Functional = ResultCalculator.Calculate(clientSignature, rootVirtualItems[config.FunctionalVirtualItemId].Signature + ":" + product.Signature),
                };

                // The overall score is the plain mean of the three dimensions. Example: 60, 75 and
                // 90 give 75.
                productResult.Score = (productResult.Energetic + productResult.Emotional + productResult.Functional) / 3;

                // Receives the overall score because each system score is the mean of the pair
                // score and this value.
                productResult.SystemScores = GetProductSystemScores(clientSignature, product, vitrualItemSystems, productResult.Score, systemProductVetors);

                productResults.Add(productResult);
            }

            productResults = productResults.OrderByDescending(i => i.Score).ToList();

            // Main marks the first MaxDisplayCount products by rank. Example: with 5, ranks 1 to 5
            // are Main and rank 6 onward are not. Without a limit every product is Main.
            if (settings.MaxDisplayCount != null)
            {
                int i = 1;

                foreach (var p in productResults)
                {
                    p.Main = i <= settings.MaxDisplayCount.Value;
                    ++i;
                }
            }
            else
            {
                foreach (var p in productResults)
                {
                    p.Main = true;
                }
            }

            // With no systems, GetProductSystemScores has returned null for every product, so the
            // ranked list is returned whole.
            if(vitrualItemSystems == null || !vitrualItemSystems.Any())
            {
                return productResults;
            }

            // Takes 15% of the product count, rounded by Convert.ToInt32 (half to even), then
            // clamps it to 3..7. Examples: 40 products give 6, 10 products give 1.5, rounded to 2,
            // raised to 3, and 100 products give 15, capped at 7.
            int selectCount = Convert.ToInt32(productResults.Count() * 0.15);

            if (selectCount > 7)
            {
                selectCount = 7;
            }
            else if (selectCount < 3)
            {
                selectCount = 3;
            }

            // Maps each product id to the systems for which that product ranks among the top
            // selectCount.
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<string>> productSystemDictionary = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<string>>();

            foreach (var vitrualItemSystem in vitrualItemSystems)
            {
                // For this system, takes the products that have a score for it, ranks them by that
                // system score and keeps the top selectCount.
                List<string> productIds = productResults.Where(p => p.SystemScores != null && p.SystemScores.Any(s => s.Id == vitrualItemSystem.Id)).OrderByDescending(p => p.SystemScores.First(s => s.Id == vitrualItemSystem.Id).Score).Select(p => p.DistributorProductId).Take(Convert.ToInt32(selectCount)).ToList();

                if(productIds != null && productIds.Any())
                {
                    foreach(string productId in productIds)
                    {
                        if (productSystemDictionary.ContainsKey(productId))
                        {
                            productSystemDictionary[productId].Add(vitrualItemSystem.Id);
                        }
                        else
                        {
                            productSystemDictionary.Add(productId, new System.Collections.Generic.HashSet<string>() { vitrualItemSystem.Id });
                        }
                    }
                }
            }

            // Each product keeps only the system scores for systems where it made the top list; a
            // product with none of these gets null.
            foreach (CompassProgramRunResultsProductModel product in productResults)
            {
                if (!productSystemDictionary.ContainsKey(product.DistributorProductId))
                {
                    product.SystemScores = null;
                }
                else if (!product.SystemScores.Any(s => productSystemDictionary[product.DistributorProductId].Contains(s.Id)))
                {
                    product.SystemScores = null;
                }
                else
                {
                    product.SystemScores = product.SystemScores.Where(s => productSystemDictionary[product.DistributorProductId].Contains(s.Id)).ToList();
                }
            }

            // Non-Main products survive only if they kept at least one system score, so the
            // lower-ranked products in the result are those that lead some system.
            productResults = productResults.Where(p => p.Main || (p.SystemScores != null && p.SystemScores.Any())).ToList();

            return productResults;
        }

        /// <summary>
        /// A system is scored for a product only when a vector links them. The score is the mean of
        /// the pair score (system signature joined to product signature) and the product's overall
        /// score. Example: pair 70 and overall 50 give 60. With systems present but no links, the
        /// result is an empty list, not null.
        /// </summary>
        private static IEnumerable<CompassProgramRunResultsProductSystemScoreModel> GetProductSystemScores(string clientSignature, DistributorProductModel product, IEnumerable<VirtualItemModel> vitrualItemSystems, double productScore, Dictionary<string, System.Collections.Generic.HashSet<string>> systemProductVetors)
        {
            if(vitrualItemSystems == null || !vitrualItemSystems.Any())
            {
                return null;
            }

            List<CompassProgramRunResultsProductSystemScoreModel> productSystemScores = new List<CompassProgramRunResultsProductSystemScoreModel>();

            foreach(VirtualItemModel item in vitrualItemSystems)
            {
                // Systems with no linked products have no key in the map, so the ContainsKey check
                // comes before the indexer.
                if (!systemProductVetors.ContainsKey(item.Id))
                {
                    continue;
                }
                
                if (!systemProductVetors[item.Id].Contains(product.Id))
                {
                    continue;
                }

                productSystemScores.Add(new CompassProgramRunResultsProductSystemScoreModel()
                {
                    Id = item.Id,
                    Score = (ResultCalculator.Calculate(clientSignature, item.Signature + ":" + product.Signature) + productScore) / 2
                });
            }

            return productSystemScores.OrderByDescending(s => s.Score).ToList();
        }

        /// <summary>
        /// Checks that the three configured ids are non-empty, loads them in one query, and throws
        /// ObjectNotFoundException naming the first configured id that is missing. Callers may
        /// index the returned items by any of the three ids.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetRootVirtualItemsAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(config.EmotionalVirtualItemId, "EmotionalVirtualItemId");
            RequiredStringValidator.Validate(config.EnergeticVirtualItemId, "EnergeticVirtualItemId");
            RequiredStringValidator.Validate(config.FunctionalVirtualItemId, "FunctionalVirtualItemId");

            var virtualItems = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery()
            {
                Ids = new List<string>() { config.EmotionalVirtualItemId, config.EnergeticVirtualItemId, config.FunctionalVirtualItemId },
                Paged = false,
            }, cancellationToken).ConfigureAwait(false);

            System.Collections.Generic.HashSet<string> virtualItemIdHashSet = new System.Collections.Generic.HashSet<string>();

            // A null item list leaves the id set empty, so the emotional check below throws first.
            if (virtualItems.Items != null)
            {
                virtualItemIdHashSet.UnionWith(virtualItems.Items.Select(i => i.Id));
            }

            if (!virtualItemIdHashSet.Contains(config.EmotionalVirtualItemId))
            {
                throw new ObjectNotFoundException($"Emotional Virtual Item {config.EmotionalVirtualItemId} not found");
            }

            if (!virtualItemIdHashSet.Contains(config.EnergeticVirtualItemId))
            {
                throw new ObjectNotFoundException($"Energy Virtual Item {config.EnergeticVirtualItemId} not found");
            }

            if (!virtualItemIdHashSet.Contains(config.FunctionalVirtualItemId))
            {
                throw new ObjectNotFoundException($"Functional Virtual Item {config.FunctionalVirtualItemId} not found");
            }

            return virtualItems.Items;
        }

        /// <summary>
        /// Filters the distributor's products in stages: the catalogue query, then inventory when
        /// UseInventory is on, then contraindications when a questionnaire version is given. Any
        /// stage that leaves nothing returns an empty list.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetProductsAsync(string accountId, string clientId, AccountSettingsCompassModel settings, ClientContextModel clientContext, int? contraindicationQuestionnaireResultVersion, System.Threading.CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(settings.DistributorId, "DistributorId");

            var query = new DistributorProductGetAllQuery()
            {
                Paged = false,
                Archived = false,
                DistributorId = settings.DistributorId,
                ClientContext = clientContext,
                CategoryIds = settings.DistributorCategoryIds,
                RegionId = settings.RegionId,
            };

            // Keyed by product id so later stages can remove by id; a duplicate id makes
            // ToDictionary throw.
            var products = (await distributorProductQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false)).Items?.ToDictionary(i => i.Id) ?? new Dictionary<string, DistributorProductModel>();

            if (!products.Any())
            {
                return new List<DistributorProductModel>();
            }

            if (settings.UseInventory)
            {
                var inventory = (await inventoryProductQueryHandler.HandleAsync(new InventoryProductGetAllQuery()
                {
                    Paged = false,
                    DistributorId = settings.DistributorId,
                    AccountId = accountId,
                },
                cancellationToken).ConfigureAwait(false)).Items?.ToList();

                // When inventory is required but the account has none, no product qualifies, so an
                // empty list is returned instead of the unfiltered catalogue.
                if (inventory != null && inventory.Any())
                {
                    System.Collections.Generic.HashSet<string> inventoryDistributorProductIdHashSet = new System.Collections.Generic.HashSet<string>(
                        inventory.Select(i => i.DistributorProductId));

                    // The keys are copied with ToList before removal, because removing from the
                    // dictionary while enumerating its Keys would throw.
                    foreach (string removeId in products.Keys.Where(p => !inventoryDistributorProductIdHashSet.Contains(p)).ToList())
                    {
                        products.Remove(removeId);
                    }
                }
                else
                {
                    return new List<DistributorProductModel>();
                }
            }

            if (!products.Any())
            {
                return new List<DistributorProductModel>();
            }

            if (contraindicationQuestionnaireResultVersion != null)
            {

                // Each answered question becomes an "id.result" string, for example question q1
                // answered yes gives "q1.yes"; questions with an empty result are left out.
                var questionResults = (await questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResultGetByIdAndVersionQuery()
                {
                    AccountId = accountId,
                    ClientId = clientId,
                    Id = "contraindication",
                    Version = contraindicationQuestionnaireResultVersion.Value,
                },
                    cancellationToken).ConfigureAwait(false)).QuestionResults?.Where(r => !string.IsNullOrEmpty(r.Result)).Select(r => r.Id + "." + r.Result).ToList();

                if (questionResults != null && questionResults.Any())
                {
                    // Each candidate product is turned into a contraindication item id built from
                    // its distributor id and product id, so the query only returns
                    // contraindications that withhold one of these products.
                    var withheldProductIds = products.Values.Select(p => ContraindicationItemIdGenerator.Generate(new DistributorProductIdentifier()
                    {
                        DistributorId = p.DistributorId,
                        Id = p.Id,
                    }));

                    var contraindications = (await contraindicationQueryHandler.HandleAsync(new ContraindicationGetAllQuery()
                    {
                        Paged = false,
                        QuestionIdAndResults = questionResults,
                        WithheldItemIds = withheldProductIds,
                    }, cancellationToken).ConfigureAwait(false)).Items;

                    if (contraindications != null && contraindications.Any())
                    {
                        // Withheld item ids are parsed back into product ids; the set collapses
                        // duplicates, and removing an id that is already gone does nothing.
                        var contraindicateProducts = new System.Collections.Generic.HashSet<string>(
                            contraindications.Select(c => GetProductId(c.WithheldItemId))
                            );

                        foreach (string productId in contraindicateProducts)
                        {
                            products.Remove(productId);
                        }
                    }
                }
            }

            if (!products.Any())
            {
                return new List<DistributorProductModel>();
            }

            return products.Values.ToList();
        }

        /// <summary>
        /// The cast throws InvalidCastException if the withheld id parses to anything other than a
        /// DistributorProductIdentifier; inside RunAsync this is recorded as a run error.
        /// </summary>
        private static string GetProductId(string withheldItemId)
        {
            DistributorProductIdentifier identifier = (DistributorProductIdentifier)Bratalor.Insights.Cloud.Domain.Contraindication.Common.ContraindicationItemIdParser.Parse(withheldItemId);

            return identifier.Id;
        }
    }
}
