/*
 * Answers the read-side queries for advanced food program runs: fetching one run or a page of run
 * summaries from the reader, reporting whether a run has results, and assembling a report. The
 * report path goes through the by-id handler, so the account and run ids are validated there. It
 * then combines the stored results with the matching program run, the client, the account view,
 * virtual item names for each food and, when present, distributor details. Food entries are built
 * only for the diet selected in the run's settings, and a run without results can't produce a
 * report, the same condition the has-report query checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries
{
    public class AdvancedFoodProgramRunQueryHandler : IAdvancedFoodProgramRunQueryHandler
    {
        /// <summary>
        /// Collaborators set once in the constructor; the reader supplies stored runs and
        /// summaries, while the other handlers supply the program run, client, account view,
        /// distributor details and virtual items used by the report.
        /// </summary>
        private readonly IAdvancedFoodProgramRunReader advancedFoodProgramRunReader;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;

        public AdvancedFoodProgramRunQueryHandler(
            IAdvancedFoodProgramRunReader advancedFoodProgramRunReader,
            IAccountQueryHandler accountQueryHandler,
            IClientQueryHandler clientQueryHandler,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler)
        {
            this.advancedFoodProgramRunReader = advancedFoodProgramRunReader;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
        }

        public async Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Both ids are checked before the reader is called; the report and has-report queries
            // load through this method, so they get the same checks.
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await this.advancedFoodProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(AdvancedFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            var results = await this.advancedFoodProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // The date filter runs in memory on the page the reader returned, so a page can come
            // back with fewer items than were read; only Items is replaced and the rest of the
            // paged result is passed on as given. For example, with the filter at noon, items
            // dated 11:00 or with no date are removed and one dated 12:00 is kept.
            if (query.BlobModifiedOnOrAfter != null && results.Items != null)
            {
                results.Items = results.Items.Where(i => i.BlobLastModifiedDate != null && i.BlobLastModifiedDate >= query.BlobModifiedOnOrAfter).ToList();
            }
            return results;
        }

        public async Task<AdvancedFoodProgramRunReportModel> HandleAsync(AdvancedFoodProgramRunGetReportQuery query, CancellationToken cancellationToken = default)
        {
            // Loading through the by-id handler reuses its id validation.
            var baseResult = await this.HandleAsync(
                new AdvancedFoodProgramRunGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken).ConfigureAwait(false);

            // A run without results has nothing to report on; the has-report query returns false
            // for the same case.
            if (baseResult.Results == null)
            {
                throw new InvalidOperationException("Cannot get the report if results have not been generated.");
            }

            // The program run with the same account and run id supplies the start date and the
            // remote products flag set below.
            var programRun = await this.programRunQueryHandler.HandleAsync(
                new ProgramRunGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken).ConfigureAwait(false);


            // Identity, aggregate info and ETag are copied from the stored run.
            var model = new AdvancedFoodProgramRunReportModel
            {
                Id = baseResult.Id,
                AggregateInfo = baseResult.AggregateInfo,
                ETag = baseResult.ETag
            };
            // The client is loaded before the account view because that query needs the client's
            // id and parent id.
            model.Client = await this.clientQueryHandler.HandleAsync(
                new ClientGetByIdQuery
                {
                    AccountId = baseResult.AccountId,
                    Id = baseResult.ClientId,
                }, cancellationToken).ConfigureAwait(false);
            model.Account = await this.programRunQueryHandler.HandleAsync(
                new ProgramRunReportAccountQuery
                {
                    AccountId = baseResult.AccountId,
                    ClientId = model.Client.Id,
                    ClientParentId = model.Client.ParentId
                }, cancellationToken).ConfigureAwait(false);
            // Foods and top category are both taken from the diet chosen in the run's settings;
            // the foods also need the query language for their names.
            model.Foods = await GetReportFoodsAsync(baseResult.Results, baseResult.Settings.Diet, query.Language, cancellationToken).ConfigureAwait(false);
            model.Note = baseResult.Note;
            model.Settings = baseResult.Settings;
            model.TopCategory = GetReportTopCategory(baseResult.Results, baseResult.Settings.Diet);
            // When the program run has no start date, its creation date is used instead.
            model.StartDate = programRun.StartDate ?? programRun.AggregateInfo.CreatedDate;
            model.RemoteShowProfessionalProducts = programRun.RemoteShowProfessionalProducts;
            // Distributor details are looked up only when the account view has a business profile
            // with distributor info; otherwise the field is left null.
            model.BusinessProfileDistributorInfoDetails = model.Account?.BusinessProfile?.DistributorInfo != null
                ? await this.programRunQueryHandler.HandleAsync(new ProgramRunReportBusinessProfileDistributorInfoDetailsQuery
                {
                    DistributorId = model.Account.BusinessProfile.DistributorInfo.DistributorId,
                    RankId = model.Account.BusinessProfile.DistributorInfo.RankId
                }, cancellationToken).ConfigureAwait(false)
                : null;
            return model;
        }

        public async Task<ProgramRunHasReportModel> HandleAsync(AdvancedFoodProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default)
        {
            var model = await this.HandleAsync(
                new AdvancedFoodProgramRunGetByIdQuery
                {
                    AccountId = query.AccountId,
                    Id = query.Id
                }, cancellationToken).ConfigureAwait(false);
            // HasReport is true exactly when results have been generated, matching the check that
            // makes the report query throw for a run without results.
            return new ProgramRunHasReportModel
            {
                AccountId = model.AccountId,
                Id = model.Id,
                HasReport = model.Results != null
            };
        }

        /// <summary>
        /// Builds one report entry per distinct food of the selected diet that also appears in the
        /// results, named by its virtual item in the given language. Returns an empty list when
        /// there are no result foods or the diet has no categories, and throws
        /// ObjectNotFoundException when the diet is absent or a listed, scored food has no virtual
        /// item.
        /// </summary>
        private async Task<IEnumerable<AdvancedFoodProgramRunReportFoodModel>> GetReportFoodsAsync(AdvancedFoodProgramRunResultsModel results, AdvancedFoodProgramRunDietEnum settingsDiet, string language, CancellationToken cancellationToken = default)
        {
            if (results.Foods == null || !results.Foods.Any())
            {
                return new List<AdvancedFoodProgramRunReportFoodModel>();
            }

            // SingleOrDefault throws if the results hold two diets with this id; a null Diets list
            // or no match leads to the not-found error.
            var diet = results.Diets?.SingleOrDefault(d => d.Id == settingsDiet);
            if (diet == null)
            {
                throw new ObjectNotFoundException($"Diet {settingsDiet} not found in results");
            }

            if (diet.Categories == null || !diet.Categories.Any())
            {
                return new List<AdvancedFoodProgramRunReportFoodModel>();
            }

            // Setup our item virtual lookups
            var foodIds = new HashSet<string>(diet.Categories.Where(c => c.FoodIds != null).SelectMany(c => c.FoodIds!));
            // The set removes ids repeated across categories, so each virtual item is requested
            // once, unpaged; ToDictionary throws if the returned items repeat an id.
            var virtualItems = (await this.virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery { Paged = false, Ids = foodIds, Language = language }, cancellationToken).ConfigureAwait(false)).Items.ToDictionary(p => p.Id);

            // Populate our distinct foods dictionary
            var result = new Dictionary<string, AdvancedFoodProgramRunReportFoodModel>();

            // Result foods keyed by id for lookup; a repeated food id in the results makes
            // ToDictionary throw.
            var resultsFoods = results.Foods.ToDictionary(f => f.Id);
            // Categories are walked in order, so the first category listing a food becomes its
            // Category. For example, if food f1 is listed under A and then B, its entry ends with
            // Category A and Categories [A, B].
            foreach (var category in diet.Categories)
            {
                if (category.FoodIds != null && category.FoodIds.Any())
                {
                    foreach (var foodId in category.FoodIds)
                    {
                        // We may have more food categories than actual food results
                        if (resultsFoods.ContainsKey(foodId))
                        {
                            // A repeat replaces Categories with a copy extended by this category,
                            // while Category keeps the first one.
                            if (result.ContainsKey(foodId))
                            {
                                // This food is already in another category, mark it in the report as so
                                result[foodId].Categories = new List<AdvancedFoodProgramRunFoodCategoryEnum>(result[foodId].Categories) { category.Id };
                            }
                            else
                            {
                                var foodResult = resultsFoods[foodId];
                                // The virtual item is only checked when a food is first added, and
                                // its name is taken from that item.
                                if (!virtualItems.ContainsKey(foodId))
                                {
                                    throw new ObjectNotFoundException($"Virtual Item {foodId} not found");
                                }
                                var virtualItemFood = virtualItems[foodId];

                                result.Add(foodId, new AdvancedFoodProgramRunReportFoodModel
                                {
                                    Category = category.Id,
                                    Categories = new[] { category.Id },
                                    Id = foodId,
                                    ScoreGroup = foodResult.ScoreGroup,
                                    Score = foodResult.Score,
                                    Name = virtualItemFood.Name
                                });
                            }
                        }
                    }
                }
            }
            // One value per distinct food that was both listed in the diet and scored in the
            // results.
            return result.Values;
        }

        /// <summary>
        /// Uses the same diet lookup as the foods but returns null rather than throwing when the
        /// diet is absent.
        /// </summary>
        private AdvancedFoodProgramRunFoodCategoryEnum? GetReportTopCategory(AdvancedFoodProgramRunResultsModel results, AdvancedFoodProgramRunDietEnum settingsDiet)
        {
            var diet = results.Diets?.SingleOrDefault(d => d.Id == settingsDiet);
            return diet?.TopCategory;
        }

        /// <summary>
        /// Returns the id of the first category whose food ids contain the given id, throwing
        /// ObjectNotFoundException when the list is null, empty or has no match.
        /// </summary>
        private AdvancedFoodProgramRunFoodCategoryEnum GetCategory(string foodId, IEnumerable<AdvancedFoodProgramRunResultsCategoryModel>? categories)
        {
            RequiredStringValidator.Validate(foodId, nameof(foodId));
            if (categories == null || !categories.Any())
            {
                throw new ObjectNotFoundException($"food {foodId} category not found.");
            }
            foreach (var category in categories)
            {
                if (category.FoodIds.Contains(foodId))
                {
                    return category.Id;
                }
            }
            throw new ObjectNotFoundException($"food {foodId} category not found.");
        }
    }
}
