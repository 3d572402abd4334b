/*
 * Computes food scores and diet summaries for one advanced food program run and saves them on the
 * run's aggregate. RunAsync loads the run and reads the cached config into the shared config
 * field, which GetResults later relies on. It then fetches the client signature from the spark
 * scan and the foods in the AllFood diet's collection. Those foods are narrowed to account foods
 * when asked and stripped of items contraindicated by the "advancedfood" questionnaire answers.
 * Finally they are scored against the signature and grouped into diet categories. A failure inside
 * that pipeline is recorded on the aggregate as an error; otherwise the results are saved, the run
 * is marked completed and the matching program run is completed if it is not already.
 */
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using Bratalor.Insights.Cloud.Domain.AccountFood.Queries;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Runner
{
    /// <summary>
    /// Orchestrates one results run. Construct it with the query and command handlers, then call
    /// RunAsync once per run identifier; the private helpers are called only from RunAsync.
    /// </summary>
    public class AdvancedFoodProgramRunResultsRunRunner
    {
        private readonly IAdvancedFoodProgramRunReader advancedFoodProgramRunReader;

        private readonly IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository;

        private readonly IAdvancedFoodProgramRunConfigReader configReader;

        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;

        private readonly ISparkScanQueryHandler sparkScanQueryHandler;

        private readonly IContraindicationQueryHandler contraindicationQueryHandler;

        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;

        private readonly IProgramRunCommandHandler programRunCommandHandler;

        private readonly IAccountFoodQueryHandler accountFoodQueryHandler;

        /// <summary>
        /// Overwritten by every RunAsync call before GetResults is reached, and read by GetResults
        /// to enumerate diets, so GetResults must not be called before the config has been read.
        /// </summary>
        private AdvancedFoodProgramRunConfigModel config;

        public AdvancedFoodProgramRunResultsRunRunner(
            IAdvancedFoodProgramRunReader advancedFoodProgramRunReader,
            IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository,
            IAdvancedFoodProgramRunConfigReader configReader,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            ISparkScanQueryHandler sparkScanQueryHandler,
            IContraindicationQueryHandler contraindicationQueryHandler,
            IQuestionnaireResultQueryHandler questionnaireResultQueryHandler,
            IProgramRunCommandHandler programRunCommandHandler,
            IAccountFoodQueryHandler accountFoodQueryHandler)
        {
            this.advancedFoodProgramRunReader = advancedFoodProgramRunReader;
            this.advancedFoodProgramRunRepository = advancedFoodProgramRunRepository;
            this.configReader = configReader;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunCommandHandler = programRunCommandHandler;
            this.accountFoodQueryHandler = accountFoodQueryHandler;
        }

        public async Task RunAsync(AdvancedFoodProgramRunIdentifier identifier, CancellationToken cancellationToken = default)
        {
            var advancedFoodProgramRunModel = await advancedFoodProgramRunReader.HandleAsync(new AdvancedFoodProgramRunGetByIdQuery
            {
                AccountId = identifier.AccountId,
                Id = identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            // These two checks sit outside the try block, so their exceptions reach the caller
            // without any error being recorded on the aggregate.
            if (advancedFoodProgramRunModel.ResultsRun == null)
            {
                throw new InvalidOperationException("Cannot run if ResultsRun is null");
            }
            if (advancedFoodProgramRunModel.ResultsRun.State != AdvancedFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException($"Cannot run if ResultsRun.State is not Running");
            }

            // Stays null unless GetResults completes inside the try block.
            var results = default(AdvancedFoodProgramRunResultsModel);

            try
            {
                // Every step from here to GetResults is inside the try, so any exception,
                // including validation and LINQ failures, is written to the aggregate instead of
                // propagating.
                config = await configReader.ReadFromCacheAsync(cancellationToken).ConfigureAwait(false);

                // A null config yields a null diet and the error below. SingleOrDefault throws if
                // the config lists AllFood more than once, and a null Diets list also throws; both
                // are caught and recorded.
                var allFoodDiet = config?.Diets.SingleOrDefault(d => d.Id == AdvancedFoodProgramRunDietEnum.AllFood);
                if (allFoodDiet == null)
                {
                    throw new InvalidOperationException("Cannot run if AllFood diet does not exist in config.");
                }
                // Validated here because its value is the collection whose items become the
                // candidate foods for every diet.
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(allFoodDiet.VirtualItemId, nameof(allFoodDiet.VirtualItemId));

                var clientContext = advancedFoodProgramRunModel.ClientContext;
                var sparkScanModel = await sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                {
                    AccountId = advancedFoodProgramRunModel.AccountId,
                    ClientId = advancedFoodProgramRunModel.ClientId,
                    Id = advancedFoodProgramRunModel.SparkScanId
                }, cancellationToken).ConfigureAwait(false);
                // The client signature is the left operand of every score calculation, so an empty
                // one stops the run before any scoring.
                if (string.IsNullOrEmpty(sparkScanModel.ClientSignature))
                {
                    throw new InvalidOperationException("Spark Scan ClientSignature cannot be empty.");
                }

                var foodItems = await GetCollectionItemsAsync(allFoodDiet.VirtualItemId, clientContext, cancellationToken).ConfigureAwait(false);

                if (advancedFoodProgramRunModel.UseAccountFoods)
                {
                    // Narrows the AllFood collection to foods the account has, before
                    // contraindication filtering, so questionnaire lookups cover only the
                    // remaining items.
                    foodItems = await FilterFoodItemsToAccountFoodsAsync(advancedFoodProgramRunModel.AccountId, foodItems).ConfigureAwait(false);
                }

                // Only the questionnaire entry with Id "advancedfood" matters. When it is absent
                // the version is null and no contraindication filtering happens; two such entries
                // make SingleOrDefault throw.
                var foodItemsQuestionnaireResult = advancedFoodProgramRunModel.QuestionnaireResults?.SingleOrDefault(q => q.Id == "advancedfood");

                foodItems = await FilterFoodItemsAsync(foodItems, advancedFoodProgramRunModel.AccountId, advancedFoodProgramRunModel.ClientId, foodItemsQuestionnaireResult?.Version, cancellationToken).ConfigureAwait(false);

                results = GetResults(foodItems, sparkScanModel.ClientSignature);
            }
            catch (Exception exception)
            {
                // Reloads with the ETag from the loaded model so the repository update applies to
                // that version of the run.
                var repositoryResult = await advancedFoodProgramRunRepository.LoadAsync(new AdvancedFoodProgramRunIdentifier
                {
                    AccountId = advancedFoodProgramRunModel.AccountId,
                    Id = advancedFoodProgramRunModel.Id,
                    ETag = advancedFoodProgramRunModel.ETag
                }, cancellationToken).ConfigureAwait(false);

                // ToString records the exception type, message and stack trace in the error text.
                repositoryResult.Aggregate.Apply(new AdvancedFoodProgramRunResultsRunErrorRequest { Error = exception.ToString() });

                // Replacing the model means the state check below sees the state after the error
                // was applied, which decides whether completion still runs.
                advancedFoodProgramRunModel = await advancedFoodProgramRunRepository.UpdateAsync(repositoryResult, null, null, cancellationToken).ConfigureAwait(false);
            }

            // Reached after success, or after an error whose update left the state Running. The
            // results are applied before the completion request on the same aggregate, and both
            // are saved in one update.
            if (advancedFoodProgramRunModel.ResultsRun.State == AdvancedFoodProgramRunResultsRunStateEnum.Running)
            {
                var repositoryResult = await advancedFoodProgramRunRepository.LoadAsync(new AdvancedFoodProgramRunIdentifier
                {
                    AccountId = advancedFoodProgramRunModel.AccountId,
                    Id = advancedFoodProgramRunModel.Id,
                    ETag = advancedFoodProgramRunModel.ETag
                }, cancellationToken).ConfigureAwait(false);

                repositoryResult.Aggregate.Apply(new AdvancedFoodProgramRunChangeResultsRequest
                {
                    Results = results
                });
                repositoryResult.Aggregate.Apply(new AdvancedFoodProgramRunResultsRunCompletedRequest());

                advancedFoodProgramRunModel = await advancedFoodProgramRunRepository.UpdateAsync(repositoryResult, null, null, cancellationToken).ConfigureAwait(false);

                // Issued only after the run update returns, so the program run is marked completed
                // after the results are stored. It reuses the caller's identifier for account and
                // id.
                await programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest>(
                    new ProgramRunIdentifier(identifier.AccountId, identifier.Id),
                    new ProgramRunMarkCompletedIfNotCompleteRequest(),
                    null),
                    cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Keeps only the foods whose Id matches an account food returned for those same ids,
        /// preserving the input order. For example, items A, B, C with account foods B and C
        /// returned yield B, C. Null or empty input returns an empty list without querying.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> FilterFoodItemsToAccountFoodsAsync(string accountId, IEnumerable<VirtualItemModel> foodItems)
        {
            if ((foodItems == null) || !foodItems.Any())
            {
                return new List<VirtualItemModel>();
            }

            var accountFoodModelListResult = await accountFoodQueryHandler.HandleAsync(new AccountFoodGetAllQuery
            {
                AccountId = accountId,
                Ids = foodItems.Select(f => f.Id).ToList()
            }).ConfigureAwait(false);
            var accountFoodModels = accountFoodModelListResult.Items;

            // Collect the unique account food ids
            var accountFoodIdHashSet = new HashSet<string>();
            // A null or empty Items result leaves the set empty, so every food is filtered out.
            if ((accountFoodModels != null) && accountFoodModels.Any())
            {
                accountFoodIdHashSet.UnionWith(accountFoodModels.Select(a => a.Id));
            }

            return foodItems.Where(f => accountFoodIdHashSet.Contains(f.Id)).ToList();
        }

        /// <summary>
        /// Builds the results from the shared config. With no diets or no foods, it returns a new
        /// model with Foods and Diets left as the model's defaults.
        /// </summary>
        private AdvancedFoodProgramRunResultsModel GetResults(IEnumerable<VirtualItemModel> foodItems, string clientSignature)
        {
            var results = new AdvancedFoodProgramRunResultsModel();

            if ((config.Diets == null) || !config.Diets.Any())
            {
                return results;
            }

            if ((foodItems == null) || !foodItems.Any())
            {
                return results;
            }

            // Generate the food scores from the client and item signatures
            var resultFoodModels = new List<AdvancedFoodProgramRunResultsFoodModel>();
            foreach (var foodItem in foodItems)
            {
                var resultFoodModel = new AdvancedFoodProgramRunResultsFoodModel
                {
                    Id = foodItem.Id,
                    Score = ResultCalculator.Calculate(clientSignature, foodItem.Signature)
                };
                // The test is strictly greater than, so a score of exactly 0.5 is Low and 0.51 is
                // High. GetTopCategory counts only High foods.
                resultFoodModel.ScoreGroup = (resultFoodModel.Score > 0.5) ? AdvancedFoodProgramRunScoreGroupEnum.High : AdvancedFoodProgramRunScoreGroupEnum.Low;
                resultFoodModels.Add(resultFoodModel);
            }
            results.Foods = resultFoodModels;

            // Generate the diet results
            var resultDietModels = new List<AdvancedFoodProgramRunResultsDietModel>();
            foreach (var configDiet in config.Diets)
            {
                // Each diet is categorised from the same filtered food list, while the top
                // category is judged from the scores computed above for those foods.
                var diet = GetDietResult(configDiet, foodItems);

                // Determine the top 'score group' category in each diet
                diet.TopCategory = GetTopCategory(diet, results.Foods);

                resultDietModels.Add(diet);
            }
            results.Diets = resultDietModels;

            return results;
        }

        /// <summary>
        /// Returns the category whose three highest High-group scores have the largest average, or
        /// null when no category contains a High food. For example, fruit with High scores 0.9,
        /// 0.8, 0.7 and 0.6 averages its top three to 0.8. Vegetables with a single High score of
        /// 0.95 average 0.95, so vegetables win.
        /// </summary>
        private AdvancedFoodProgramRunFoodCategoryEnum? GetTopCategory(AdvancedFoodProgramRunResultsDietModel diet, IEnumerable<AdvancedFoodProgramRunResultsFoodModel> foods)
        {
            // Check parameters
            if ((foods == null) || !foods.Any())
            {
                return null;
            }
            if ((diet.Categories == null) || !diet.Categories.Any())
            {
                return null;
            }

            var topCategory = default(AdvancedFoodProgramRunFoodCategoryEnum?);
            var topCategoryAverageHighScore = default(double?);

            foreach (var resultCategoryModel in diet.Categories)
            {
                // A category with null FoodIds gets an empty set and so contributes no scores.
                var catFoodIds = new HashSet<string>();
                if (resultCategoryModel.FoodIds != null)
                {
                    catFoodIds.UnionWith(resultCategoryModel.FoodIds);
                }

                // Take(3) keeps fewer than three when fewer High foods exist, so one 0.95 food can
                // outrank three 0.9 foods.
                var topScores = foods.Where(f => catFoodIds.Contains(f.Id) && (f.ScoreGroup == AdvancedFoodProgramRunScoreGroupEnum.High))
                    .Select(f => f.Score)
                    .OrderByDescending(s => s)
                    .Take(3).ToList();

                if ((topScores != null) && topScores.Any())
                {
                    var averageHighScore = topScores.Average();

                    // Strict comparison keeps the earlier category in config order when two
                    // averages are equal.
                    if (!topCategoryAverageHighScore.HasValue || averageHighScore > topCategoryAverageHighScore.Value)
                    {
                        topCategoryAverageHighScore = averageHighScore;
                        topCategory = resultCategoryModel.Id;
                    }
                }
            }

            return topCategory;
        }

        /// <summary>
        /// Maps each config category to the set of food ids that belong to both the diet's
        /// collection and that category's collection. For example, with diet collection "d" and
        /// fruit on "c1" and veg on "c2", a food with collections d, c1 and c2 joins both
        /// categories. A food with only c1 joins neither.
        /// </summary>
        private AdvancedFoodProgramRunResultsDietModel GetDietResult(AdvancedFoodProgramRunConfigDietModel configDiet, IEnumerable<VirtualItemModel> foodItems)
        {
            var result = new AdvancedFoodProgramRunResultsDietModel
            {
                Id = configDiet.Id
            };

            // With no categories, the result carries only the diet Id and Categories is not
            // assigned.
            if ((configDiet.Categories == null) || !configDiet.Categories.Any())
            {
                return result;
            }

            foreach (var configCategory in configDiet.Categories)
            {
                // Every category id is checked before any mapping, so one blank VirtualItemId
                // fails the whole diet.
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(configCategory.VirtualItemId, nameof(configCategory.VirtualItemId));
            }

            // Create a result category for each category in the config
            result.Categories = configDiet.Categories.Select(c => new AdvancedFoodProgramRunResultsCategoryModel
            {
                Id = c.Id
            }).ToList();

            // Dictionary.Add throws on a repeated key, so two categories sharing a VirtualItemId,
            // or two sharing a category Id, make the run fail.
            var virtualItemIdCategoryEnumDictionary = new Dictionary<string, AdvancedFoodProgramRunFoodCategoryEnum>();
            var resultCategoryFoodsDictionary = new Dictionary<AdvancedFoodProgramRunFoodCategoryEnum, HashSet<string>>();
            var configCategoryIdHashSet = new HashSet<string>(configDiet.Categories.Select(c => c.VirtualItemId));
            foreach (var configCategory in configDiet.Categories)
            {
                virtualItemIdCategoryEnumDictionary.Add(configCategory.VirtualItemId, configCategory.Id);
                resultCategoryFoodsDictionary.Add(configCategory.Id, new HashSet<string>());
            }

            if (foodItems != null)
            {
                // Assign a food item to a category if its collections contain a category virtualItemId
                foreach (var foodItem in foodItems.Where(f => (f.CollectionIds != null) && f.CollectionIds.Contains(configDiet.VirtualItemId)).ToList())
                {
                    if ((foodItem.CollectionIds != null) && foodItem.CollectionIds.Any())
                    {
                        var foodItemCollectionIdHashSet = new HashSet<string>(foodItem.CollectionIds);
                        // After the intersection, the set holds exactly the category collections
                        // this food is in. Each one is a key of the map above, so the lookups
                        // below cannot miss.
                        foodItemCollectionIdHashSet.IntersectWith(configCategoryIdHashSet);
                        if (foodItemCollectionIdHashSet.Any())
                        {
                            foreach (var foodItemCollectionId in foodItemCollectionIdHashSet)
                            {
                                var categoryEnum = virtualItemIdCategoryEnumDictionary[foodItemCollectionId];
                                resultCategoryFoodsDictionary[categoryEnum].Add(foodItem.Id);
                            }
                        }
                    }
                }
            }

            foreach (var resultCategory in result.Categories)
            {
                // Every result category was created from the same config list as the dictionary
                // keys, so each finds its set; categories with no matching foods get an empty set.
                resultCategory.FoodIds = resultCategoryFoodsDictionary[resultCategory.Id];
            }

            return result;
        }

        /// <summary>
        /// Returns the non-archived items of one collection as a single unpaged query for the given
        /// client context. A null Items result becomes an empty list, so callers never receive
        /// null.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> GetCollectionItemsAsync(string collectionId, ClientContextModel clientContext, CancellationToken cancellationToken = default(CancellationToken))
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(collectionId, nameof(collectionId));

            var results = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
            {
                Archived = false,
                CollectionIds = new List<string> { collectionId },
                Paged = false,
                ClientContext = clientContext
            }, cancellationToken).ConfigureAwait(false);

            return results.Items ?? new List<VirtualItemModel>();
        }

        /// <summary>
        /// Removes foods that a contraindication withholds for the client's answers to the given
        /// "advancedfood" questionnaire version. With no version, the foods are returned unchanged.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> FilterFoodItemsAsync(IEnumerable<VirtualItemModel> foodItems, string accountId, string clientId, int? advancedFoodQuestionnaireResultVersion, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!foodItems.Any())
            {
                return new List<VirtualItemModel>();
            }

            // Keyed by Id so contraindicated items can be removed directly; ToDictionary throws if
            // two foods share an Id.
            var foodItemDictionary = foodItems.ToDictionary(f => f.Id);

            if (advancedFoodQuestionnaireResultVersion.HasValue)
            {
                var advancedFoodQuestionnaireResult = await questionnaireResultQueryHandler.HandleAsync(new QuestionnaireResultGetByIdAndVersionQuery
                {
                    AccountId = accountId,
                    ClientId = clientId,
                    Id = "advancedfood",
                    Version = advancedFoodQuestionnaireResultVersion.Value
                }, cancellationToken).ConfigureAwait(false);

                // Each answered question becomes "questionId.result", for example question q1
                // answered yes gives "q1.yes". Blank answers are skipped, and all blank skips the
                // contraindication query.
                var questionIdAndResults = advancedFoodQuestionnaireResult.QuestionResults?.Where(r => !string.IsNullOrEmpty(r.Result)).Select(r => $"{r.Id}.{r.Result}").ToList();

                if ((questionIdAndResults != null) && questionIdAndResults.Any())
                {
                    // Every remaining food is converted into the id format contraindications use,
                    // so the query only returns contraindications that can withhold these foods.
                    var withheldItemIds = foodItemDictionary.Values.Select(p => new VirtualItemIdentifier
                    {
                        Id = p.Id
                    }).Select(p => ContraindicationItemIdGenerator.Generate(p));

                    var contraindications = await contraindicationQueryHandler.HandleAsync(new ContraindicationGetAllQuery
                    {
                        Paged = false,
                        QuestionIdAndResults = questionIdAndResults,
                        WithheldItemIds = withheldItemIds
                    }, cancellationToken).ConfigureAwait(false);

                    var contraindicationModels = contraindications.Items;
                    if (contraindicationModels != null && contraindicationModels.Any())
                    {
                        // Withheld ids are converted back to virtual item ids and de-duplicated.
                        // Dictionary.Remove ignores ids that are not present, so contraindications
                        // for other items have no effect.
                        var virtualItemIdHashSet = new HashSet<string>(contraindicationModels.Select(c => GetVirtualItemId(c.WithheldItemId)));
                        foreach (var virtualItemId in virtualItemIdHashSet)
                        {
                            foodItemDictionary.Remove(virtualItemId);
                        }
                    }
                }
            }

            if (!foodItemDictionary.Any())
            {
                return new List<VirtualItemModel>();
            }

            return foodItemDictionary.Values.ToList();
        }

        /// <summary>
        /// Parses a contraindication's withheld item id and casts the result to a
        /// VirtualItemIdentifier, so a parse result of any other type throws InvalidCastException.
        /// </summary>
        private static string GetVirtualItemId(string withheldItemId)
        {
            return ((VirtualItemIdentifier)ContraindicationItemIdParser.Parse(withheldItemId)).Id;
        }
    }
}
