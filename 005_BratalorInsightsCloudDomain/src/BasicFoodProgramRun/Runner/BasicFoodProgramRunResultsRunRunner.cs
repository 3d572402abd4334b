namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Runner
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
    using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
    using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries;
    using Bratalor.Insights.Cloud.Domain.Client.Models;
    using Bratalor.Insights.Cloud.Domain.Common;
    using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
    using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
    using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
    using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

    public class BasicFoodProgramRunResultsRunRunner
    {
        private readonly IBasicFoodProgramRunConfigReader configReader;

        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;

        private readonly ISparkScanQueryHandler sparkScanQueryHandler;

        private readonly IContraindicationQueryHandler contraindicationQueryHandler;

        private readonly IQuestionnaireResultQueryHandler questionnaireResultQueryHandler;

        private readonly IProgramRunCommandHandler programRunCommandHandler;

        private readonly IBasicFoodProgramRunReader basicFoodProgramRunReader;

        private readonly IBasicFoodProgramRunRepository basicFoodProgramRunRepository;

        private BasicFoodProgramRunConfigModel config;

        public BasicFoodProgramRunResultsRunRunner(
            IBasicFoodProgramRunReader basicFoodProgramRunReader,
            IBasicFoodProgramRunRepository basicFoodProgramRunRepository,
            IBasicFoodProgramRunConfigReader configReader,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            ISparkScanQueryHandler sparkScanQueryHandler,
            IContraindicationQueryHandler contraindicationQueryHandler,
            IQuestionnaireResultQueryHandler questionnaireResultQueryHandler,
            IProgramRunCommandHandler programRunCommandHandler)
        {
            this.basicFoodProgramRunReader = basicFoodProgramRunReader;
            this.basicFoodProgramRunRepository = basicFoodProgramRunRepository;
            this.configReader = configReader;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.questionnaireResultQueryHandler = questionnaireResultQueryHandler;
            this.programRunCommandHandler = programRunCommandHandler;
        }

        public async Task RunAsync(BasicFoodProgramRunIdentifier identifier, CancellationToken cancellationToken = default)
        {
            // read the program run
            var basicFoodProgramRunGetByIdQuery = new BasicFoodProgramRunGetByIdQuery
            {
                AccountId = identifier.AccountId,
                Id = identifier.Id
            };
            var run = await basicFoodProgramRunReader.HandleAsync(basicFoodProgramRunGetByIdQuery, cancellationToken).ConfigureAwait(false);

            // run rules
            if (run.ResultsRun == null)
            {
                // These two checks run before the try, so they throw to the caller and nothing is
                // recorded on the aggregate.
                throw new InvalidOperationException("Cannot run if ResultsRun is null");
            }
            else if (run.ResultsRun.State != BasicFoodProgramRunResultsRunStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot run if ResultsRun.State is not Running");
            }

            // read config
            var config = await configReader.ReadFromCacheAsync(cancellationToken).ConfigureAwait(false);
            // The private helpers read config from this field rather than taking it as a
            // parameter, so it must be set before GetResults, GetCategories or GetCategory run.
            // Each RunAsync call overwrites it.
            this.config = config;
            var clientContext = run.ClientContext;

            // handle exceptions and set the results run error if hit
            BasicFoodProgramRunResultsModel results = null;
            // Any failure from here to the scoring (missing signature, validation, a cast in
            // GetVirtualItemId, more than one "basicfood" questionnaire entry) is recorded on the
            // aggregate as the results run error instead of reaching the caller. The catch
            // replaces run with the model returned by UpdateAsync, so the state check after it
            // sees the state as it stands after the error was recorded.
            try
            {
                // read the client's spark scan to get the signature
                var sparkScan = await sparkScanQueryHandler.HandleAsync(new SparkScanGetByIdQuery
                {
                    AccountId = run.AccountId,
                    ClientId = run.ClientId,
                    Id = run.SparkScanId
                }, cancellationToken).ConfigureAwait(false);

                // ensure signature is available
                if (string.IsNullOrEmpty(sparkScan.ClientSignature))
                {
                    throw new InvalidOperationException("Spark Scan ClientSignature cannot be empty.");
                }

                // read all collection virtual items (these are the food items to check)
                var allFoodItems = await GetCollectionItemsAsync(this.config.AllFoodsVirtualItemId, clientContext, cancellationToken).ConfigureAwait(false);

                // filter food items for contraindications
                var basicFoodQuestionnaireResultVersion = run.QuestionnaireResults?.SingleOrDefault(q => q.Id == "basicfood")?.Version;
                // SingleOrDefault throws if QuestionnaireResults holds more than one "basicfood"
                // entry. A null list or no such entry gives a null version, and then no
                // contraindication filtering happens.
                allFoodItems = await FilterFoodItemsAsync(allFoodItems, run.AccountId, run.ClientId, basicFoodQuestionnaireResultVersion, cancellationToken).ConfigureAwait(false);

                // run the results algorithm :)
                results = GetResults(allFoodItems, sparkScan.ClientSignature);
            }
            catch (Exception e)
            {
                // read the aggregate using optimistic concurrency
                var existing = await basicFoodProgramRunRepository.LoadAsync(new BasicFoodProgramRunIdentifier
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag
                }, cancellationToken).ConfigureAwait(false);

                // apply the changes
                existing.Aggregate.Apply(new BasicFoodProgramRunResultsRunErrorRequest { Error = e.ToString() });

                // update the aggregate and keep the returned model
                run = await basicFoodProgramRunRepository.UpdateAsync(existing, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // ensure the aggregate is still in the correct state for running results
            if (run.ResultsRun.State == BasicFoodProgramRunResultsRunStateEnum.Running)
            {
                // read the aggregate using optimistic concurrency
                var existing = await basicFoodProgramRunRepository.LoadAsync(new BasicFoodProgramRunIdentifier
                {
                    AccountId = run.AccountId,
                    Id = run.Id,
                    ETag = run.ETag
                }, cancellationToken).ConfigureAwait(false);

                // apply the changes
                existing.Aggregate.Apply(new BasicFoodProgramRunChangeResultsRequest { Results = results });
                // Results and completion are applied to one loaded aggregate and saved in one
                // UpdateAsync, loaded with the ETag of run, so a change made since that model was
                // read surfaces as a concurrency failure rather than being overwritten. The
                // program run is marked completed only after this update returns.
                existing.Aggregate.Apply(new BasicFoodProgramRunResultsRunCompletedRequest { });

                // update the aggregate
                await basicFoodProgramRunRepository.UpdateAsync(existing, cancellationToken: cancellationToken).ConfigureAwait(false);

                // also mark the program run as completed
                await programRunCommandHandler.HandleAsync(new ProgramRunCommand<ProgramRunMarkCompletedIfNotCompleteRequest>(new ProgramRunIdentifier(identifier.AccountId, identifier.Id), new ProgramRunMarkCompletedIfNotCompleteRequest()), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Picks the category whose High-group foods in results.Foods have the highest average
        /// score. Only the up to 3 picked High foods count, and Low foods never do. With averages A
        /// = 0.8 and B = 0.85, B wins.
        /// </summary>
        private BasicFoodProgramRunFoodCategoryEnum? GetTopCategory(BasicFoodProgramRunResultsModel results)
        {
            // no results means no top category :(
            if (results.Foods == null || !results.Foods.Any())
            {
                return null;
            }

            // no categories means no top category :(
            if (results.Categories == null || !results.Categories.Any())
            {
                return null;
            }

            // go through each category
            BasicFoodProgramRunFoodCategoryEnum? result = null;
            // Null until the first category with High foods sets it, so the first such category
            // always wins over "none".
            double? decidingValue = null;
            foreach (var cat in results.Categories)
            {
                // don't hesitate to use a hashset...
                var catFoodIds = new HashSet<string>();
                if (cat.FoodIds != null)
                {
                    // A category with null FoodIds contributes no foods.
                    catFoodIds.UnionWith(cat.FoodIds);
                }

                // First, find all High Score Group foods that belongs to current category
                var highScoreItems = results.Foods.Where(f => catFoodIds.Contains(f.Id) && f.ScoreGroup == BasicFoodProgramRunScoreGroupEnum.High)?.ToList();
                if (highScoreItems != null && highScoreItems.Any())
                {
                    var averageScore = highScoreItems.Select(i => i.Score).Average();
                    // The comparison is strict, so on a tie the category earlier in
                    // results.Categories (config order) is kept. The result is null if no category
                    // has a High food.
                    if (!decidingValue.HasValue || averageScore > decidingValue.Value)
                    {
                        decidingValue = averageScore;
                        result = cat.Id;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds results from the food items and the client signature. Every configured category
        /// appears in Categories even when it ends up empty.
        /// </summary>
        private BasicFoodProgramRunResultsModel GetResults(IEnumerable<VirtualItemModel> foodItems, string clientSignature)
        {
            // setup results
            var results = new BasicFoodProgramRunResultsModel();
            // With no configured categories, the result has no categories, no foods and no top
            // category.
            if (config.Categories == null || !config.Categories.Any())
            {
                return results;
            }

            results.Categories = config.Categories.Select(c => new BasicFoodProgramRunResultsCategoryModel { Id = c.Id }).ToList();

            // produce a list of foods for each category again, but this time, don't limit it to 3 per category
            var foodList = new List<BasicFoodProgramRunResultsFoodModel>();
            if (foodItems == null || !foodItems.Any())
            {
                return results;
            }

            var categoryDictionary = new Dictionary<BasicFoodProgramRunFoodCategoryEnum, HashSet<string>>();
            foreach (var cat in config.Categories)
            {
                // Dictionary.Add throws if two configured categories share an Id, which also
                // guarantees the Single call below finds exactly one match.
                categoryDictionary.Add(cat.Id, new HashSet<string>());
            }

            // FilterFoodItemsAsync has already built a dictionary keyed by Id, which throws on
            // duplicates first. This check keeps the rule for any other caller.
            if (foodItems.Select(f => f.Id).Distinct().Count() != foodItems.Count())
            {
                throw new ArgumentException("foodItems Ids must be unique");
            }

            foreach (var foodItem in foodItems)
            {
                // Foods in no configured category are skipped entirely: they are neither scored
                // nor listed.
                var categories = GetCategories(foodItem);
                if (categories == null || !categories.Any())
                {
                    continue;
                }

                foreach (var cat in categories)
                {
                    // The key always exists because GetCategories only returns Ids taken from
                    // config.Categories.
                    categoryDictionary[cat].Add(foodItem.Id);
                }

                // calculate score
                var food = new BasicFoodProgramRunResultsFoodModel
                {
                    Id = foodItem.Id,
                    Score = ResultCalculator.Calculate(clientSignature, foodItem.Signature)
                };
                // The comparison is strict, so a score of exactly 0.5 falls into the Low group.
                food.ScoreGroup = food.Score > 0.5 ? BasicFoodProgramRunScoreGroupEnum.High : BasicFoodProgramRunScoreGroupEnum.Low;

                // add it to the temporary results list
                foodList.Add(food);
            }

            // If there is not a single scored food, then return the results containing no foods
            if (!foodList.Any())
            {
                // Foods and TopCategory stay unset here, while Categories is already filled with
                // empty entries.
                return results;
            }

            // first, we have to create a dictionary of all the resultant foods
            // this will enable us to pick the best 3 for each category while keeping the scores
            // from the above complete listing
            var resultantFoods = new Dictionary<string, BasicFoodProgramRunResultsFoodModel>();

            // Each category gets up to 3 High foods (highest scores first) and up to 3 Low foods
            // (lowest scores first), so at most 6 ids. For example, High scores 0.9, 0.8, 0.7 and
            // 0.6 keep 0.9, 0.8 and 0.7, while Low scores 0.1, 0.2, 0.3 and 0.4 keep 0.1, 0.2 and
            // 0.3.
            foreach (var category in config.Categories)
            {
                // get the top 3 high score
                var topThreeHighScoreGroup = foodList
                    .Where(i => categoryDictionary[category.Id].Contains(i.Id) && i.ScoreGroup == BasicFoodProgramRunScoreGroupEnum.High)
                    .OrderByDescending(i => i.Score)
                    .Take(3)
                    .ToList();

                // get the top 3 low score
                var topThreeLowScoreGroup = foodList
                    .Where(i => categoryDictionary[category.Id].Contains(i.Id) && i.ScoreGroup == BasicFoodProgramRunScoreGroupEnum.Low)
                    .OrderBy(i => i.Score)
                    .Take(3)
                    .ToList();

                var finalFoodIds = new HashSet<string>();
                if (topThreeHighScoreGroup.Any())
                {
                    // use the above to update the resultant foods dictionary
                    foreach (var food in topThreeHighScoreGroup)
                    {
                        // A food in several categories may be picked more than once. It is stored
                        // once, and its score is the same object either way.
                        if (!resultantFoods.ContainsKey(food.Id))
                        {
                            resultantFoods.Add(food.Id, food);
                        }
                    }

                    // generate a list of ids that belong to this category
                    finalFoodIds.UnionWith(topThreeHighScoreGroup.Select(i => i.Id));
                }

                if (topThreeLowScoreGroup.Any())
                {
                    // use the above to update the resultant foods dictionary
                    foreach (var food in topThreeLowScoreGroup)
                    {
                        if (!resultantFoods.ContainsKey(food.Id))
                        {
                            resultantFoods.Add(food.Id, food);
                        }
                    }

                    // generate a list of ids that belong to this category
                    finalFoodIds.UnionWith(topThreeLowScoreGroup.Select(i => i.Id));
                }

                // add the top 3 to the category
                // it doesn't matter if we'll end up with zero items in a category
                if (finalFoodIds.Any())
                {
                    // Categories with no picked foods keep FoodIds unset rather than an empty set.
                    results.Categories.Single(c => c.Id == category.Id).FoodIds = finalFoodIds;
                }
            }

            // now that we know all the foods in our results, we can use the dictionary to flatten it out to a list
            // this list will contain no duplicates
            results.Foods = resultantFoods.Values.ToList();

            // now work out the top category (have to do this AFTER the resultant food ids are in the categories)
            results.TopCategory = GetTopCategory(results);

            return results;
        }

        /// <summary>
        /// Returns only the first configured category, in config order, whose VirtualItemId is
        /// among the food's collections. GetCategories returns all of them.
        /// </summary>
        private BasicFoodProgramRunFoodCategoryEnum? GetCategory(VirtualItemModel foodItem)
        {
            // safety checks
            if (foodItem.CollectionIds == null || !foodItem.CollectionIds.Any())
            {
                return null;
            }

            if (config.Categories == null || !config.Categories.Any())
            {
                return null;
            }

            // build temp hashset for food belongs to
            var collectionIdHashSet = new HashSet<string>(foodItem.CollectionIds);

            // go through categories
            foreach (var cat in config.Categories)
            {
                // the collection id must exist on the category
                if (!string.IsNullOrEmpty(cat.VirtualItemId) && collectionIdHashSet.Contains(cat.VirtualItemId))
                {
                    return cat.Id;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null instead of an empty set when the food has no collections or no categories
        /// are configured. Callers must check for both.
        /// </summary>
        private IEnumerable<BasicFoodProgramRunFoodCategoryEnum> GetCategories(VirtualItemModel foodItem)
        {
            // safety checks
            if (foodItem.CollectionIds == null || !foodItem.CollectionIds.Any())
            {
                return null;
            }

            if (config.Categories == null || !config.Categories.Any())
            {
                return null;
            }

            var categories = new HashSet<BasicFoodProgramRunFoodCategoryEnum>();

            // build temp hashset for food belongs to
            var collectionIdHashSet = new HashSet<string>(foodItem.CollectionIds);

            // go through categories
            foreach (var cat in config.Categories)
            {
                // the collection id must exist on the category
                if (!string.IsNullOrEmpty(cat.VirtualItemId) && collectionIdHashSet.Contains(cat.VirtualItemId))
                {
                    categories.Add(cat.Id);
                }
            }

            return categories;
        }

        private async Task<IEnumerable<VirtualItemModel>> GetCollectionItemsAsync(string collectionId, ClientContextModel clientContext, CancellationToken cancellationToken = default)
        {
            // validation
            RequiredStringValidator.Validate(collectionId, nameof(collectionId));

            // get the models
            var virtualItemGetAllQuery = new VirtualItemGetAllQuery
            {
                Archived = false,
                CollectionIds = new List<string> { collectionId },
                Paged = false,
                ClientContext = clientContext
            };
            var virtualItemGetAll = await virtualItemQueryHandler.HandleAsync(virtualItemGetAllQuery, cancellationToken).ConfigureAwait(false);

            // A null Items list from the query is treated as no food items.
            return virtualItemGetAll.Items ?? new List<VirtualItemModel>();
        }

        /// <summary>
        /// Returns the food items minus those withheld by a contraindication matching the client's
        /// answers in the given "basicfood" questionnaire version. With no version or no answered
        /// question, every item is returned.
        /// </summary>
        private async Task<IEnumerable<VirtualItemModel>> FilterFoodItemsAsync(IEnumerable<VirtualItemModel> foodItems, string accountId, string clientId, int? basicFoodQuestionnaireResultVersion, CancellationToken cancellationToken = default)
        {
            // current list is empty already, return as it is
            if (!foodItems.Any())
            {
                return new List<VirtualItemModel>();
            }

            // ToDictionary throws on a duplicate or null Id. The dictionary allows removal by id
            // below.
            var foodItemDictionary = foodItems.ToDictionary(f => f.Id);

            // if there is no questionnaire results, we can't filter anything, return as it is
            if (!basicFoodQuestionnaireResultVersion.HasValue)
            {
                return foodItemDictionary.Values.ToList();
            }

            // get questionnaire result for Basic Food
            var basicFoodQuestionnaireResultGetByIdAndVersionQuery = new QuestionnaireResultGetByIdAndVersionQuery
            {
                AccountId = accountId,
                ClientId = clientId,
                Id = "basicfood",
                Version = basicFoodQuestionnaireResultVersion.Value
            };
            var basicFoodQuestionnaireResult = await questionnaireResultQueryHandler.HandleAsync(basicFoodQuestionnaireResultGetByIdAndVersionQuery, cancellationToken).ConfigureAwait(false);

            // construct the filter
            var questionIdAndResults = basicFoodQuestionnaireResult.QuestionResults?.Where(r => !string.IsNullOrEmpty(r.Result))?.Select(r => $"{r.Id}.{r.Result}")?.ToList();
            // Each answered question becomes "questionId.result"; for example Id "q1" with Result
            // "yes" gives "q1.yes". Questions with a null or empty result are left out.
            if (questionIdAndResults == null || !questionIdAndResults.Any())
            {
                // there is no question answered, return the current list as it is
                return foodItemDictionary.Values.ToList();
            }

            // Only contraindications withholding one of these foods are requested.
            var withheldItemIds = foodItemDictionary.Values.Select(p => ContraindicationItemIdGenerator.Generate(new VirtualItemIdentifier { Id = p.Id }));
            var contraindicationGetAllQuery = new ContraindicationGetAllQuery
            {
                Paged = false,
                QuestionIdAndResults = questionIdAndResults,
                WithheldItemIds = withheldItemIds
            };
            var contraindicationGetAll = await contraindicationQueryHandler.HandleAsync(contraindicationGetAllQuery, cancellationToken).ConfigureAwait(false);

            var contraindications = contraindicationGetAll.Items;
            if (contraindications != null && contraindications.Any())
            {
                // The HashSet collapses several contraindications on the same item into one
                // removal. Removing an id that is not in the dictionary does nothing.
                var contraindicationVirtualItemIds = new HashSet<string>(contraindications.Select(c => GetVirtualItemId(c.WithheldItemId)));
                foreach (var contraindicationVirtualItemId in contraindicationVirtualItemIds)
                {
                    foodItemDictionary.Remove(contraindicationVirtualItemId);
                }
            }

            if (!foodItemDictionary.Any())
            {
                return new List<VirtualItemModel>();
            }

            return foodItemDictionary.Values.ToList();
        }

        private static string GetVirtualItemId(string withheldItemId)
        {
            // The cast throws InvalidCastException if the parsed identifier is not a
            // VirtualItemIdentifier. Inside RunAsync that becomes the run error.
            return ((VirtualItemIdentifier)ContraindicationItemIdParser.Parse(withheldItemId)).Id;
        }
    }
}
