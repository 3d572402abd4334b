/*
 * Computes and stores the results of a methylation program run. RunAsync reads the run and
 * requires its results run to be in the Running state. It then fetches the client's spark scan
 * signature and the cached building blocks, scores SNPs, scores products against the surviving
 * SNPs, trims both lists and adds pairwise parent scores. Each raw score comes from
 * ResultCalculator.Calculate, using the client signature and a key built from signatures or ids.
 * An exception during scoring is stored on the run aggregate as an error; while the state is still
 * Running, the results and a completed request are saved and the matching program run is marked
 * completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountService.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Runner
{
    /// <summary>
    /// Holds no per-run state. Its fields are injected handlers that are only read, and each run's
    /// data lives in locals and in the results model passed between the private methods.
    /// </summary>
    public class MethylationProgramRunResultsRunRunner
    {
        /// <summary>
        /// Supplies the DistributorId that GetProductsAsync checks and then filters products by.
        /// </summary>
        private readonly IDistributorJalrezaConfig distributorJalrezaConfig;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly ISparkScanQueryHandler sparkScanQueryHandler;
        private readonly IInventoryProductQueryHandler inventoryProductQueryHandler;
        private readonly IContraindicationQueryHandler contraindicationQueryHandler;
        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;
        private readonly IProgramRunCommandHandler programRunCommandHandler;
        private readonly IAccountServiceQueryHandler accountServiceQueryHandler;
        private readonly IMethylationProgramRunQueryHandler methylationProgramRunQueryHandler;
        /// <summary>
        /// Provides the median and mean that SetSNPResults stores as SNPTarget and SNPThreshold.
        /// </summary>
        private readonly IAdvancedMath advancedMath;
        /// <summary>
        /// The reader returns the read model checked at the start. The repository loads the
        /// aggregate that requests are applied to, saves it and returns the updated model.
        /// </summary>
        private readonly IMethylationProgramRunReader methylationProgramRunReader;
        private readonly IMethylationProgramRunRepository methylationProgramRunRepository;

        public MethylationProgramRunResultsRunRunner(IMethylationProgramRunReader methylationProgramRunReader, IMethylationProgramRunRepository methylationProgramRunRepository, IDistributorJalrezaConfig distributorJalrezaConfig, IVirtualItemQueryHandler virtualItemQueryHandler, IDistributorProductQueryHandler distributorProductQueryHandler, ISparkScanQueryHandler sparkScanQueryHandler, IInventoryProductQueryHandler inventoryProductQueryHandler, IContraindicationQueryHandler contraindicationQueryHandler, IQuestionnaireResultQueryHandler questionnaireResultQueryHandler, IProgramRunCommandHandler programRunCommandHandler, IAccountServiceQueryHandler accountServiceQueryHandler, IMethylationProgramRunQueryHandler methylationProgramRunQueryHandler, IAdvancedMath advancedMath)
        {
            this.methylationProgramRunReader = methylationProgramRunReader;
            this.methylationProgramRunRepository = methylationProgramRunRepository;
            this.distributorJalrezaConfig = distributorJalrezaConfig;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.inventoryProductQueryHandler = inventoryProductQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunCommandHandler = programRunCommandHandler;
            this.accountServiceQueryHandler = accountServiceQueryHandler;
            this.methylationProgramRunQueryHandler = methylationProgramRunQueryHandler;
            this.advancedMath = advancedMath;
        }

        /// <summary>
        /// Expects the results run to have been put into the Running state before this is called.
        /// The run stays Running until an error or completion request is applied here.
        /// </summary>
        public async Task RunAsync(MethylationProgramRunIdentifier identifier, CancellationToken cancellationToken = default(CancellationToken))
        {
            MethylationProgramRunModel run = await methylationProgramRunReader.HandleAsync(new MethylationProgramRunGetByIdQuery
            {
                AccountId = identifier.AccountId,
                Id = identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // Both precondition checks sit outside the try block, so their exceptions go straight
            // to the caller and no error is recorded on the run.
            if (run.ResultsRun == null)
            {
                throw new InvalidOperationException("Cannot run if ResultsRun is null");
            }

            if (run.ResultsRun.State != MethylationProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot run if ResultsRun.State is not Running");
            }

            ClientContextModel clientContext = run.ClientContext;
            // Filled in place by the Set helpers and trimmed afterwards. It is only saved if the
            // state is still Running after the try block.
            MethylationProgramRunResultsModel results = new MethylationProgramRunResultsModel();

            try
            {
                SparkScan.Models.SparkScanModel sparkScan = await sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                {
                    AccountId = run.AccountId,
                    ClientId = run.ClientId,
                    Id = run.SparkScanId
                }, cancellationToken).ConfigureAwait(false);

                // The signature seeds every ResultCalculator call below. Throwing here, inside the
                // try, records the problem on the run instead of letting it escape.
                if (string.IsNullOrEmpty(sparkScan.ClientSignature))
                {
                    throw new InvalidOperationException("Spark Scan ClientSignature cannot be empty.");
                }
                // Building blocks come from the query handler with caching enabled. They supply
                // the SNP virtual items, SNP vectors, indications and distributor products that
                // every later step reads.
                MethylationProgramRunBuildingBlocksModel buildingBlocks = await methylationProgramRunQueryHandler.HandleAsync(
                    new MethylationProgramRunGetBuildingBlocksQuery
                        {
                        UseCache = true,
                        ExcludeOutOfStock = true
                    }).ConfigureAwait(false);


                // SNPs must be set first, because SetProductResults builds its set of valid SNP
                // ids from results.SNPs. With the calls swapped, every product would get null SNP
                // scores.
                SetSNPResults(results, buildingBlocks, sparkScan.ClientSignature, clientContext);
                SetProductResults(results, buildingBlocks, sparkScan.ClientSignature, clientContext);

                // Trimming runs in this order: drop SNPs that no product scores, keep the four
                // lowest base scores, then drop product scores that point at SNPs removed by that
                // cut.
                results.SNPs = GetSnpsWithProducts(results.SNPs != null ? results.SNPs.ToList() : null, results);
                results.SNPs = GetBottomSnps(results.SNPs != null ? results.SNPs.ToList() : null);
                RemoveProductSnpScoresForMissingSnps(results);
                // Parent scores are computed last, on the final SNP list and in its order, so only
                // surviving SNPs are paired.
                AddParentSNPScores(results.SNPs != null ? results.SNPs.ToList() : null, buildingBlocks.SNPs, sparkScan.ClientSignature);
            }
            catch (Exception exception)
            {
                AggregateWithMetadata<MethylationProgramRunAggregate> entity = await methylationProgramRunRepository.LoadAsync(new MethylationProgramRunIdentifier
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag
                }, cancellationToken).ConfigureAwait(false);

                // exception.ToString() keeps the exception type, message, stack trace and inner
                // exceptions in the stored error text.
                MethylationProgramRunResultsRunErrorRequest request = new MethylationProgramRunResultsRunErrorRequest
                {
                    Error = exception.ToString()
                };

                entity.Aggregate.Apply(request);

                // run is replaced by the saved model, so the state check below sees the state as
                // it is after the error request was applied.
                run = await methylationProgramRunRepository.UpdateAsync(entity, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // On success this is true because run is still the model read at the start. After a
            // failure, completion only goes ahead if applying the error left the state as Running;
            // in that case the partly built results are saved.
            if (run.ResultsRun.State == MethylationProgramRunResultsRunStateEnum.Running)
            {
                AggregateWithMetadata<MethylationProgramRunAggregate> entity = await methylationProgramRunRepository.LoadAsync(new MethylationProgramRunIdentifier
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag
                }, cancellationToken).ConfigureAwait(false);

                MethylationProgramRunChangeResultsRequest methylationProgramRunChangeResultsRequest = new MethylationProgramRunChangeResultsRequest
                {
                    Results = results
                };

                MethylationProgramRunResultsRunCompletedRequest methylationProgramRunResultsRunCompletedRequest = new MethylationProgramRunResultsRunCompletedRequest();

                // ChangeResults is applied before Completed on the same loaded aggregate, and both
                // are persisted by one UpdateAsync call.
                entity.Aggregate.Apply(methylationProgramRunChangeResultsRequest);
                entity.Aggregate.Apply(methylationProgramRunResultsRunCompletedRequest);

                await methylationProgramRunRepository.UpdateAsync(entity, cancellationToken: cancellationToken).ConfigureAwait(false);

                // Runs only after the methylation run has been saved, so a failure here leaves the
                // stored results in place. The program run is addressed by the same account id and
                // id.
                await programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest>(new ProgramRunIdentifier(identifier.AccountId, identifier.Id), new ProgramRunMarkCompletedIfNotCompleteRequest()), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Keeps product SNP scores only for SNPs still in results.SNPs. For example, if the SNPs
        /// are now A and C and a product scored A, B and D, it keeps only A; a product that scored
        /// only B ends with null.
        /// </summary>
        private void RemoveProductSnpScoresForMissingSnps(MethylationProgramRunResultsModel results)
        {
            if (results.Products == null || !results.Products.Any())
            {
                return;
            }

            // The set stays empty when results.SNPs is null, which strips the SNP scores from
            // every product.
            HashSet<string> snpIdHashSet = new HashSet<string>();
            List<string> snpIds = results.SNPs?.Select(s => s.Id).ToList();

            if (snpIds != null && snpIds.Any())
            {
                snpIdHashSet.UnionWith(snpIds);
            }

            foreach (var product in results.Products)
            {
                // Empty score collections are normalised to null, both when a product arrives with
                // none and when filtering removes them all.
                if (product.SNPScores == null || !product.SNPScores.Any())
                {
                    product.SNPScores = null;
                    continue;
                }

                product.SNPScores = product.SNPScores.Where(s => snpIdHashSet.Contains(s.Id)).ToList();

                if (!product.SNPScores.Any())
                {
                    product.SNPScores = null;
                }
            }
        }

        /// <summary>
        /// Returns null only for null or empty input. When no product references any SNP, it
        /// returns an empty list, which GetBottomSnps then turns into null.
        /// </summary>
        private IEnumerable<MethylationProgramRunResultsSNPModel> GetSnpsWithProducts(List<MethylationProgramRunResultsSNPModel> list, MethylationProgramRunResultsModel results)
        {
            if (list == null || !list.Any())
            {
                return null;
            }

            return list.Where(s => SnpHasProduct(s, results)).ToList();
        }

        /// <summary>
        /// Scans every product's scores for this SNP's id, so its cost grows with products times
        /// scores for each SNP checked.
        /// </summary>
        private bool SnpHasProduct(MethylationProgramRunResultsSNPModel snp, MethylationProgramRunResultsModel results)
        {
            if (results.Products == null || !results.Products.Any())
            {
                return false;
            }

            return results.Products.Any(p => p.SNPScores != null && p.SNPScores.Any(s => s.Id == snp.Id));
        }

        /// <summary>
        /// Keeps the four SNPs with the lowest BaseScore, in their original order. For base scores
        /// 0.5, 0.1, 0.9, 0.3, 0.2, 0.7, the lowest four are 0.1, 0.2, 0.3 and 0.5, returned as
        /// 0.5, 0.1, 0.3, 0.2.
        /// </summary>
        private IEnumerable<MethylationProgramRunResultsSNPModel> GetBottomSnps(List<MethylationProgramRunResultsSNPModel> list)
        {
            if (list == null || !list.Any())
            {
                return null;
            }

            // Four or fewer SNPs are returned as the same list, without sorting.
            if (list.Count <= 4)
            {
                return list;
            }

            // OrderBy is a stable sort, so when scores tie at the cut, the SNP that appears
            // earlier in the list wins.
            List<MethylationProgramRunResultsSNPModel> top = list.OrderBy(s => s.BaseScore).ToList().Take(4).ToList();
            HashSet<string> keepIds = new HashSet<string>();
            keepIds.UnionWith(top.Select(s => s.Id));

            // Filtering the original list keeps building-block order rather than score order, and
            // AddParentSNPScores uses that order to decide which SNPs count as parents.
            return list.Where(s => keepIds.Contains(s.Id)).ToList();
        }

        /// <summary>
        /// Builds one result per distributor product that matches the client context. Each result
        /// carries SNP scores and a chosen dosage, and results.Products becomes null when none
        /// match.
        /// </summary>
        private void SetProductResults(MethylationProgramRunResultsModel results, MethylationProgramRunBuildingBlocksModel buildingBlocks, string clientSignature, ClientContextModel clientContext)
        {
            if (buildingBlocks.DistributorProducts == null || !buildingBlocks.DistributorProducts.Any())
            {
                return;
            }

            // Only SNPs that survived the median cut in SetSNPResults count as valid, so no
            // product gets a score for an SNP at or above the target.
            HashSet<string> validSNPIds = new HashSet<string>();

            if (results.SNPs != null && results.SNPs.Any())
            {
                validSNPIds.UnionWith(results.SNPs.Select(i => i.Id));
            }

            List<MethylationProgramRunResultsProductModel> list = new List<MethylationProgramRunResultsProductModel>();

            foreach (var distributorProduct in buildingBlocks.DistributorProducts)
            {
                // Products whose client restrictions do not match the client context are left out
                // completely, not added with empty scores.
                if (!ClientRestrictionMatcher.MatchesContext(distributorProduct.ClientRestrictions, clientContext))
                {
                    continue;
                }

                MethylationProgramRunResultsProductModel methylationProgramRunResultsProductModel = new MethylationProgramRunResultsProductModel
                {
                    DistributorProductId = distributorProduct.Id,
                    SNPScores = GetProductSNPScores(clientSignature, distributorProduct, buildingBlocks, validSNPIds),
                    Dosage = GetProductSparkDosage(clientSignature, distributorProduct)
                };

                list.Add(methylationProgramRunResultsProductModel);
            }

            results.Products = !list.Any() ? null : list;
        }

        /// <summary>
        /// Returns null with no dosage options and the only option when there is one. Otherwise it
        /// returns the option with the highest calculated score.
        /// </summary>
        private DistributorProductDosageOptionIdentifierModel GetProductSparkDosage(string clientSignature, DistributorProductModel distributorProduct)
        {
            if (distributorProduct.DosageOptions == null || !distributorProduct.DosageOptions.Any())
            {
                return null;
            }

            if (distributorProduct.DosageOptions.Count() == 1)
            {
                return new DistributorProductDosageOptionIdentifierModel(distributorProduct.DosageOptions.Single());
            }

            DistributorProductDosageOptionIdentifierModel dosageOptionIdentifierModel = null;
            double maxScore = 0;

            foreach (var dosageOption in distributorProduct.DosageOptions)
            {
                // The key joins the distributor id, product id, amount, type id and interval id
                // with dots, so every option of a product gets its own score from the same client
                // signature.
                double score = ResultCalculator.Calculate(clientSignature, distributorProduct.DistributorId + "." + distributorProduct.Id + "." + dosageOption.Amount + "." + dosageOption.TypeId + "." + dosageOption.IntervalId);
                    
                // The null check takes the first option whatever its score, so a product whose
                // options all score below the initial 0 still gets one. Strict greater-than keeps
                // the earlier option on a tie: scores 0.3, 0.7 and 0.7 pick the second option.
                if (dosageOptionIdentifierModel == null || score > maxScore)
                {
                    dosageOptionIdentifierModel = new DistributorProductDosageOptionIdentifierModel(dosageOption);
                    maxScore = score;
                }
            }

            return dosageOptionIdentifierModel;
        }

        /// <summary>
        /// Scores a product against each valid SNP whose vector lists this product's id. Returns
        /// null when there are no valid ids, SNPs or vectors, or when no SNP qualifies.
        /// </summary>
        private IEnumerable<MethylationProgramRunResultsProductSNPScoreModel> GetProductSNPScores(string clientSignature, DistributorProductModel distributorProduct, MethylationProgramRunBuildingBlocksModel buildingBlocks, HashSet<string> validSNPIds)
        {
            if (validSNPIds == null || !validSNPIds.Any())
            {
                return null;
            }

            if (buildingBlocks?.SNPs == null || !buildingBlocks.SNPs.Any())
            {
                return null;
            }

            if (buildingBlocks?.SNPVectors == null || !buildingBlocks.SNPVectors.Any())
            {
                return null;
            }

            // Collects the SNP ids whose vectors name this product. An SNP with several vectors
            // naming it is listed more than once, but the Contains check below only needs
            // presence.
            List<string> sNPIdVectoredProduct = buildingBlocks.SNPVectors.Where(s => s.DistributorProductIds != null && s.DistributorProductIds.Contains(distributorProduct.Id)).Select(s => s.SNPId).ToList();
            List<VirtualItemModel> virtualItemModels = buildingBlocks.SNPs.Where(s => validSNPIds.Contains(s.Id) && sNPIdVectoredProduct.Contains(s.Id)).ToList();

            if (!virtualItemModels.Any())
            {
                return null;
            }

            // Each score is keyed by the SNP signature and the product signature joined with a
            // colon, so the same SNP scores differently for each product.
            return virtualItemModels.Select(s => new MethylationProgramRunResultsProductSNPScoreModel
            {
                Id = s.Id,
                Score = ResultCalculator.Calculate(clientSignature, s.Signature + ":" + distributorProduct.Signature),
            }).ToList();
        }

        /// <summary>
        /// Scores every SNP that matches the client context, then keeps only those below the
        /// median. SNPTarget is the median of all base scores, and SNPThreshold is the mean of the
        /// kept ones.
        /// </summary>
        private void SetSNPResults(MethylationProgramRunResultsModel results, MethylationProgramRunBuildingBlocksModel buildingBlocks, string clientSignature, ClientContextModel clientContext)
        {
            if (buildingBlocks.SNPs == null || !buildingBlocks.SNPs.Any())
            {
                return;
            }

            HashSet<string> validIndicaitionIds = new HashSet<string>();

            if (buildingBlocks.Indications != null && buildingBlocks.Indications.Any())
            {
                // Only indications whose client restrictions match the client context are valid,
                // and each SNP's indication ids are filtered against this set.
                validIndicaitionIds.UnionWith(buildingBlocks.Indications.Where(i => ClientRestrictionMatcher.MatchesContext(i.ClientRestrictions, clientContext)).Select(i => i.Id));
            }

            List<MethylationProgramRunResultsSNPModel> list = new List<MethylationProgramRunResultsSNPModel>();

            foreach (var sNP in buildingBlocks.SNPs)
            {
                if (!ClientRestrictionMatcher.MatchesContext(sNP.ClientRestrictions, clientContext))
                {
                    continue;
                }

                double score = ResultCalculator.Calculate(clientSignature, sNP.Signature);

                // SingleOrDefault throws if two vectors share this SNP id, and RunAsync's try
                // block records that as the run's error. The result is null when there is no
                // vector or it has no indication ids.
                List<string> indicationIds = (buildingBlocks.SNPVectors?.SingleOrDefault(v => v.SNPId == sNP.Id)?.IndicationIds?.Where(i => validIndicaitionIds.Contains(i)).ToList());

                if (indicationIds != null && !indicationIds.Any())
                {
                    indicationIds = null;
                }

                MethylationProgramRunResultsSNPModel methylationProgramRunResultsSNPModel = new MethylationProgramRunResultsSNPModel
                {
                    Id = sNP.Id,

                    BaseScore = score,
                    Score = score,

                    IndicationIds = indicationIds
                };

                list.Add(methylationProgramRunResultsSNPModel);
            }

            if (!list.Any())
            {
                // With no SNPs matching the context, both target and threshold are 0 and
                // results.SNPs ends up null.
                results.SNPTarget = 0;
                results.SNPThreshold = 0;
            }
            else
            {
                // As an example, if GetMedian returns 0.5 for base scores 0.2, 0.4, 0.6 and 0.8,
                // the strict comparison keeps 0.2 and 0.4. A score exactly equal to the target is
                // dropped.
                results.SNPTarget = advancedMath.GetMedian(list.Select(s => s.BaseScore));
                list = list.Where(s => s.BaseScore < results.SNPTarget).ToList();

                if (!list.Any())
                {
                    // A zero threshold also marks the case where no SNP scored strictly below the
                    // target.
                    results.SNPThreshold = 0;
                }
                else
                {
                    // The threshold is the mean of the kept scores only, so it always lies below
                    // the target; 0.2 and 0.4 give 0.3 if GetMean averages them.
                    results.SNPThreshold = advancedMath.GetMean(list.Select(s => s.BaseScore));
                }
            }

            results.SNPs = !list.Any() ? null : list;
        }

        /// <summary>
        /// Gives each SNP after the first a score against every SNP before it in the list. It does
        /// nothing for fewer than two SNPs or when no virtual items are given.
        /// </summary>
        private void AddParentSNPScores(List<MethylationProgramRunResultsSNPModel> snps, IEnumerable<VirtualItemModel> snpVirtualItems, string clientSignature)
        {
            if (snps == null || !snps.Any())
            {
                return;
            }

            if (snps.Count == 1)
            {
                return;
            }

            if (snpVirtualItems == null || !snpVirtualItems.Any())
            {
                return;
            }

            // ToDictionary throws on duplicate virtual item ids, and the indexer lookups below
            // throw if an SNP id is missing. In RunAsync both the SNPs and these items come from
            // the same building blocks.
            Dictionary<string, string> idToSignatureDictionary = snpVirtualItems.ToDictionary(s => s.Id, s => s.Signature);

            // Starts at index 1 because the first SNP has no earlier SNPs. For A, B, C, B gets a
            // score against A and C gets scores against A and B, which is three calculations.
            for (int i = 1; i < snps.Count; i++)
            {
                MethylationProgramRunResultsSNPModel snp = snps[i];
                string snpSignature = idToSignatureDictionary[snp.Id];

                List<MethylationProgramRunResultsParentSNPScoreModel> parentSnpScores = new List<MethylationProgramRunResultsParentSNPScoreModel>();

                for (int j = 0; j < i; j++)
                {
                    MethylationProgramRunResultsSNPModel parentSnp = snps[j];
                    string parentSnpSignature = idToSignatureDictionary[parentSnp.Id];

                    // The key puts the child signature before the parent's, joined with a dot, so
                    // the pair's order affects the score.
                    double score = ResultCalculator.Calculate(clientSignature, snpSignature + "." + parentSnpSignature);

                    parentSnpScores.Add(new MethylationProgramRunResultsParentSNPScoreModel
                    {
                        Id = parentSnp.Id,
                        Score = score
                    });
                }

                snp.ParentSNPScores = parentSnpScores;
            }
        }

        /// <summary>
        /// Removes lifestyle areas whose id also appears among the foundational systems. If either
        /// input is null or empty, it returns the lifestyle areas unchanged, which may be null.
        /// </summary>
        private IEnumerable<VirtualItemModel> RemoveFoundationalFromLifestyle(IEnumerable<VirtualItemModel> lifestyleAreas, IEnumerable<VirtualItemModel> foundationalSystems)
        {
            if (lifestyleAreas == null || !lifestyleAreas.Any())
            {
                return lifestyleAreas;
            }

            if (foundationalSystems == null || !foundationalSystems.Any())
            {
                return lifestyleAreas;
            }

            HashSet<string> foundationalIds = new HashSet<string>();
            foundationalIds.UnionWith(foundationalSystems.Select(f => f.Id));

            return lifestyleAreas.Where(l => !foundationalIds.Contains(l.Id)).ToList();
        }

        /// <summary>
        /// Loads all non-archived virtual items in one special collection, scoped to the client
        /// context and unpaged. Returns null instead of an empty collection.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetSpecialCollectionAsync(ClientContextModel clientContext, VirtualItemSpecialCollectionEnum specialCollection, CancellationToken cancellationToken)
        {
            var query = new VirtualItemGetAllQuery
            {
                Archived = false,
                SpecialCollection = specialCollection,
                ClientContext = clientContext,
                Paged = false
            };

            IEnumerable<VirtualItemModel> items = (await virtualItemQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false)).Items;

            if (items == null || !items.Any())
            {
                return null;
            }

            return items;
        }

        /// <summary>
        /// Averages the root's own score with the mean score of its primary items, which are those
        /// listing the root id in CollectionIds. A root scoring 0.8 with primaries scoring 0.4 and
        /// 0.6 gives (0.8 + 0.5) / 2 = 0.65.
        /// </summary>
        private double GetRootScore(VirtualItemModel rootVirtualItem, Dictionary<string, VirtualItemModel> primaryVirtualItems, Dictionary<string, VirtualItemModel> secondaryVirtualItems, string clientSignature)
        {
            double rootScore = ResultCalculator.Calculate(clientSignature, rootVirtualItem.Signature);

            List<VirtualItemModel> primaryVirtualItemsList = primaryVirtualItems.Values.Where(i => i.CollectionIds != null && i.CollectionIds.Contains(rootVirtualItem.Id)).ToList();
            // The early return also keeps the average below from dividing by a zero count.
            if (primaryVirtualItemsList == null || !primaryVirtualItemsList.Any())
            {
                return rootScore;
            }

            double totalPrimaryScore = 0;

            foreach (VirtualItemModel item in primaryVirtualItemsList)
            {
                double primaryScore = GetPrimaryScore(item, secondaryVirtualItems, clientSignature);
                totalPrimaryScore += primaryScore;
            }

            double averageScore = totalPrimaryScore / primaryVirtualItemsList.Count;
            return (rootScore + averageScore) / 2;
        }

        /// <summary>
        /// Applies the same averaging one level down to secondary items. A primary scoring 0.2 with
        /// secondaries 0.6 and 1.0 gives (0.2 + 0.8) / 2 = 0.5, and without secondaries its raw
        /// score is returned.
        /// </summary>
        private double GetPrimaryScore(VirtualItemModel primaryVirtualItem, Dictionary<string, VirtualItemModel> secondaryVirtualItems, string clientSignature)
        {
            double primaryScore = ResultCalculator.Calculate(clientSignature, primaryVirtualItem.Signature);

            List<VirtualItemModel> secondaryVirtualItemsList = secondaryVirtualItems.Values.Where(i => i.CollectionIds != null && i.CollectionIds.Contains(primaryVirtualItem.Id)).ToList();
            if (secondaryVirtualItemsList == null || !secondaryVirtualItemsList.Any())
            {
                return primaryScore;
            }

            double totalSecondaryScore = 0;

            foreach (VirtualItemModel item in secondaryVirtualItemsList)
            {
                double secondaryScore = ResultCalculator.Calculate(clientSignature, item.Signature);
                totalSecondaryScore += secondaryScore;
            }

            double averageScore = totalSecondaryScore / secondaryVirtualItemsList.Count;
            return (primaryScore + averageScore) / 2;
        }

        /// <summary>
        /// Loads non-archived virtual items filtered by the given collection ids, unpaged. It
        /// returns an empty list, never null, both when no ids are given and when the handler
        /// returns no items.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetCollectionItemsAsync(IEnumerable<string> collectionIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (collectionIds == null || !collectionIds.Any())
            {
                return new List<VirtualItemModel>();
            }

            VirtualItemGetAllQuery query = new VirtualItemGetAllQuery
            {
                Archived = false,
                CollectionIds = collectionIds,
                Paged = false
            };

            var model = await virtualItemQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return model.Items ?? new List<VirtualItemModel>();
        }

        /// <summary>
        /// Loads the configured distributor's non-archived products for the client context. When a
        /// questionnaire version is given, it drops every product withheld by a contraindication
        /// matching the client's answers, and it always returns a list rather than null.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetProductsAsync(string accountId, string clientId, ClientContextModel clientContext, int? contraindicationQuestionnaireResultVersion, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The distributor id is checked before the query, so a missing configuration is
            // reported before any product query runs.
            RequiredStringValidator.Validate(distributorJalrezaConfig.DistributorId, nameof(DistributorProductModel.DistributorId));

            DistributorProductGetAllQuery query = new DistributorProductGetAllQuery
            {
                Paged = false,
                Archived = false,
                DistributorId = distributorJalrezaConfig.DistributorId,
                ClientContext = clientContext
            };

            PagedResult<DistributorProductModel> result = await distributorProductQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // Keyed by product id so that contraindicated products can be removed by id below.
            // ToDictionary throws if the handler returns two products with the same id.
            Dictionary<string, DistributorProductModel> products = result.Items?.ToDictionary(i => i.Id) ?? new Dictionary<string, DistributorProductModel>();

            if (!products.Any())
            {
                return new List<DistributorProductModel>();
            }

            if (!products.Any())
            {
                return new List<DistributorProductModel>();
            }

            // Without a questionnaire version, no contraindication filtering happens and every
            // loaded product is returned.
            if (contraindicationQuestionnaireResultVersion != null)
            {
                var contraindicationResult = await questionnaireResultQueryHandler.HandleAsync(
                    new QuestionnaireResultGetByIdAndVersionQuery
                    {
                        AccountId = accountId,
                        ClientId = clientId,
                        Id = "contraindication",
                        Version = (int)contraindicationQuestionnaireResultVersion
                    }, cancellationToken).ConfigureAwait(false);

                // Each answered question becomes a question id and result joined by a dot.
                // Questions with an empty result are skipped, and if none remain, filtering is
                // skipped.
                List<string> contraindicationQuestionResults = contraindicationResult.QuestionResults?.Where(r => !string.IsNullOrEmpty(r.Result)).Select(r => r.Id + "." + r.Result).ToList();

                if (contraindicationQuestionResults != null && contraindicationQuestionResults.Any())
                {
                    // Each product is turned into the withheld item id form that contraindications
                    // use. The sequence is lazy and is generated when the contraindication handler
                    // enumerates it.
                    IEnumerable<string> withheldItemIds = products.Values.Select(p => ContraindicationItemIdGenerator.Generate(new DistributorProductIdentifier
                    {
                        DistributorId = p.DistributorId,
                        Id = p.Id
                    }));

                    IEnumerable<ContraindicationModel> itemContraindications = (await
                        contraindicationQueryHandler.HandleAsync(new ContraindicationGetAllQuery
                        {
                            Paged = false,
                            QuestionIdAndResults = contraindicationQuestionResults,
                            WithheldItemIds = withheldItemIds
                        }, cancellationToken).ConfigureAwait(false)).Items;

                    if (itemContraindications != null && itemContraindications.Any())
                    {
                        // The set removes duplicate product ids when several contraindications
                        // withhold the same product. Dictionary.Remove returns false and changes
                        // nothing for an id that is not present.
                        HashSet<string> ids = new HashSet<string>(itemContraindications.Select(c => GetProductId(c.WithheldItemId)));

                        foreach (string id in ids)
                        {
                            products.Remove(id);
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
        /// Parses a withheld item id back into a distributor product identifier and returns its
        /// product id. The cast throws InvalidCastException if the parser returns a different
        /// identifier type.
        /// </summary>
        private static string GetProductId(string withheldItemId)
        {
            DistributorProductIdentifier identifier = (DistributorProductIdentifier)ContraindicationItemIdParser.Parse(withheldItemId);
            return identifier.Id;
        }
    }
}
