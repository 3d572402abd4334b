/*
 * Answers the basic food program run queries by reading runs through a reader and combining them
 * with results from the account, client, virtual item and program run query handlers. Building a
 * report starts from the by-id read, so its validation applies. It then fails if results are
 * missing, loads the program run under the same id, then the client, the account summary and the
 * foods, and looks up distributor details only when the account has distributor info. Food names
 * come from one unpaged virtual item query, and each food's categories come from scanning the
 * results' category lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Exceptions;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    public class BasicFoodProgramRunQueryHandler
        : IBasicFoodProgramRunQueryHandler
    {
        /// <summary>
        /// Reads stored runs and paged run summaries.
        /// </summary>
        private readonly IBasicFoodProgramRunReader basicFoodProgramRunReader;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IProgramRunQueryHandler programRunQueryHandler;

        public BasicFoodProgramRunQueryHandler(
            IBasicFoodProgramRunReader basicFoodProgramRunReader,
            IAccountQueryHandler accountQueryHandler,
            IClientQueryHandler clientQueryHandler,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IProgramRunQueryHandler programRunQueryHandler)
        {
            this.basicFoodProgramRunReader = basicFoodProgramRunReader;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.programRunQueryHandler = programRunQueryHandler;
        }

        /// <summary>
        /// Rejects a missing account id or run id before delegating to the reader. The report and
        /// has-report queries route through here, so they get the same checks.
        /// </summary>
        public async Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await this.basicFoodProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Filters after the reader returns a page, so a page may hold fewer items than requested.
        /// For example, with a cutoff of noon, a summary modified at 11:00 or with no modified date
        /// is dropped, while one modified at noon is kept.
        /// </summary>
        public async Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(BasicFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            PagedResult<ProgramRunBlobSummaryModel> results = await this.basicFoodProgramRunReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            if (query.BlobModifiedOnOrAfter.HasValue && results.Items != null)
                results.Items = results.Items.Where(i => i.BlobLastModifiedDate.HasValue && i.BlobLastModifiedDate >= query.BlobModifiedOnOrAfter).ToList();
            return results;
        }

        public async Task<BasicFoodProgramRunReportModel> HandleAsync(BasicFoodProgramRunGetReportQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reuses the by-id handler so that both ids are validated before any other lookup.
            BasicFoodProgramRunModel baseResult = await this.HandleAsync(new BasicFoodProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // A report needs computed results; the has-report query exposes the same null test.
            if (baseResult.Results == null)
                throw new InvalidOperationException("Cannot get the report if results have not been generated.");

            // Read with the same account id and run id; the program run supplies the start date
            // and the remote professional-products flag.
            ProgramRunModel programRun = await this.programRunQueryHandler.HandleAsync(new ProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            // The client is awaited inside the initializer. The account query below reads its Id
            // and ParentId, so the client must be loaded first.
            var model = new BasicFoodProgramRunReportModel()
            {
                Id = baseResult.Id,

                AggregateInfo = baseResult.AggregateInfo,
                ETag = baseResult.ETag,

                Client = await this.clientQueryHandler.HandleAsync(new Client.Queries.ClientGetByIdQuery
                {
                    AccountId = baseResult.AccountId,
                    Id = baseResult.ClientId
                }, cancellationToken).ConfigureAwait(false),
            };

            model.Account = await this.programRunQueryHandler.HandleAsync(new ProgramRunReportAccountQuery
            {
                AccountId = baseResult.AccountId,
                ClientId = model.Client.Id,
                ClientParentId = model.Client.ParentId
            }, cancellationToken).ConfigureAwait(false);

            // Passes the query's language on, so virtual item names are fetched in that language.
            model.Foods = await this.GetReportFoodsAsync(baseResult.Results, query.Language, cancellationToken).ConfigureAwait(false);

            model.Note = baseResult.Note;
            model.Settings = baseResult.Settings;
            model.TopCategory = baseResult.Results.TopCategory;
            // Falls back to the aggregate creation date when the program run has no start date.
            model.StartDate = programRun.StartDate ?? programRun.AggregateInfo.CreatedDate;
            model.RemoteShowProfessionalProducts = programRun.RemoteShowProfessionalProducts;
            // The null-conditional chain covers a null Account, a null BusinessProfile or missing
            // DistributorInfo, and in each case the field stays null without a lookup.
            model.BusinessProfileDistributorInfoDetails = model.Account?.BusinessProfile?.DistributorInfo == null
                ? null
                : await this.programRunQueryHandler.HandleAsync(new ProgramRunReportBusinessProfileDistributorInfoDetailsQuery
                {
                    DistributorId = model.Account.BusinessProfile.DistributorInfo.DistributorId,
                    RankId = model.Account.BusinessProfile.DistributorInfo.RankId
                }, cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// HasReport is true exactly when the stored run has results, the same condition under
        /// which the report query passes its results check.
        /// </summary>
        public async Task<ProgramRunHasReportModel> HandleAsync(BasicFoodProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await this.HandleAsync(new BasicFoodProgramRunGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = query.Id
            }, cancellationToken).ConfigureAwait(false);

            return new ProgramRunHasReportModel
            {
                AccountId = result.AccountId,
                Id = result.Id,
                HasReport = result.Results != null
            };
        }

        /// <summary>
        /// Returns an empty list, without any virtual item call, when the results hold no foods.
        /// </summary>
        private async Task<IEnumerable<BasicFoodProgramRunReportFoodModel>> GetReportFoodsAsync(BasicFoodProgramRunResultsModel results, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (results.Foods == null || !results.Foods.Any())
                return new List<BasicFoodProgramRunReportFoodModel>();

            // One unpaged query fetches the virtual items for all food ids at once. ToDictionary
            // throws if the returned items repeat an id.
            Dictionary<string, Insights.Cloud.Domain.VirtualItem.Models.VirtualItemModel> virtualItems = (await this.virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
            {
                Paged = false,
                Ids = results.Foods.Select(p => p.Id).ToList(),
                Language = language,
            }, cancellationToken).ConfigureAwait(false)).Items.ToDictionary(p => p.Id);

            var foods = new List<BasicFoodProgramRunReportFoodModel>();
            // The output keeps the order of results.Foods. A food with no matching virtual item
            // aborts the whole report with ObjectNotFoundException.
            foreach (BasicFoodProgramRunResultsFoodModel food in results.Foods)
            {
                if (!virtualItems.ContainsKey(food.Id))
                    throw new ObjectNotFoundException($"Virtual Item {food.Id} not found");

                Insights.Cloud.Domain.VirtualItem.Models.VirtualItemModel virtualItem = virtualItems[food.Id];
                // GetCategories throws if the food is in no category, so First below never sees an
                // empty list.
                var categories = GetCategories(food.Id, results.Categories);

                foods.Add(new BasicFoodProgramRunReportFoodModel
                {
                    Id = food.Id,
                    Score = food.Score,
                    Name = virtualItem.Name,
                    ScoreGroup = food.ScoreGroup,
                    Category = categories.First(),
                    Categories = categories,
                });
            }

            return foods;
        }

        private BasicFoodProgramRunFoodCategoryEnum GetCategory(string foodId, IEnumerable<BasicFoodProgramRunResultsCategoryModel> categories)
        {
            RequiredStringValidator.Validate(foodId, nameof(foodId));
            if (categories == null || !categories.Any())
                throw new ObjectNotFoundException($"food {foodId} category not found.");

            foreach (BasicFoodProgramRunResultsCategoryModel category in categories)
                if (category.FoodIds.Contains(foodId))
                    return category.Id;

            throw new ObjectNotFoundException($"food {foodId} category not found.");
        }

        /// <summary>
        /// Walks the categories in their given order and collects the id of every category whose
        /// FoodIds contains the food. For example, a food listed under two categories yields both
        /// ids, the earlier one first, and the report uses that earlier one as its main Category.
        /// </summary>
        private IEnumerable<BasicFoodProgramRunFoodCategoryEnum> GetCategories(string foodId, IEnumerable<BasicFoodProgramRunResultsCategoryModel> categories)
        {
            RequiredStringValidator.Validate(foodId, nameof(foodId));
            // A null or empty category list throws before any scanning, with the same exception
            // type used when no category matches.
            if (categories == null || !categories.Any())
                throw new ObjectNotFoundException($"food {foodId} category not found.");

            var results = new List<BasicFoodProgramRunFoodCategoryEnum>();
            foreach (BasicFoodProgramRunResultsCategoryModel category in categories)
                if (category.FoodIds.Contains(foodId))
                    results.Add(category.Id);

            if (!results.Any())
                throw new ObjectNotFoundException($"food {foodId} categories not found.");

            return results;
        }
    }
}
