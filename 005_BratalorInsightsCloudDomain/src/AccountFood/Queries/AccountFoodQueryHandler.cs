/*
 * Serves read queries for account foods, passing plain reads to the reader and joining results
 * with virtual items for the detail forms. The detail queries reuse this class's plain overloads,
 * then fetch the virtual items whose Id equals each account food's Id. Unpaged list reads become a
 * loop over reader pages, split into id batches when Ids are given. They are returned as one
 * result with no continuation token.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountFood.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Queries
{
    public class AccountFoodQueryHandler : IAccountFoodQueryHandler
    {
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IAccountFoodReader accountFoodReader;

        public AccountFoodQueryHandler(IAccountFoodReader accountFoodReader, IVirtualItemQueryHandler virtualItemQueryHandler)
        {
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.accountFoodReader = accountFoodReader;
        }

        /// <summary>
        /// AccountId and Id are both required before the reader is asked for the single record.
        /// </summary>
        public async Task<AccountFoodModel> HandleAsync(AccountFoodGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await accountFoodReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the account food first so that its validation applies, then loads the virtual item
        /// with the same Id in the requested language.
        /// </summary>
        public async Task<AccountFoodWithDetailsModel> HandleAsync(AccountFoodGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var accountFood = await HandleAsync(new AccountFoodGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);

            var model = new AccountFoodWithDetailsModel
            {
                AccountFood = accountFood
            };

            model.VirtualItem = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetByIdQuery { Id = accountFood.Id, Language = query.Language }, cancellationToken).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Reads one page of account foods, or all of them if unpaged, then fetches their virtual
        /// items in one unpaged query by Id list, filtered by Language and Archived.
        /// </summary>
        public async Task<PagedResult<AccountFoodWithDetailsModel>> HandleAsync(AccountFoodGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var accountFoodsResult = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            // An empty page still passes on the continuation token so the caller can keep paging.
            if (accountFoodsResult?.Items == null || !accountFoodsResult.Items.Any())
            {
                return new PagedResult<AccountFoodWithDetailsModel>
                {
                    Items = new List<AccountFoodWithDetailsModel>(),
                    ContinuationToken = accountFoodsResult.ContinuationToken
                };
            }

            var ids = accountFoodsResult?.Items?.Select(i => i.Id).ToList();
            var virtualItemResult = await this.virtualItemQueryHandler.HandleAsync(
                query: new VirtualItem.Queries.VirtualItemGetAllQuery
                {
                    Ids = ids,
                    Paged = false,
                    Language = query.Language,
                    Archived = query.Archived
                },
                cancellationToken: cancellationToken).ConfigureAwait(false);

            var virtualItemMap = virtualItemResult?.Items?.ToDictionary(p => p.Id) ?? new Dictionary<string, VirtualItem.Models.VirtualItemModel>();

            var result = new List<AccountFoodWithDetailsModel>();
            // Account foods whose virtual item was not returned, for example because the Archived
            // filter left it out, are dropped. A result page can therefore hold fewer items than
            // the account food page, while the original order is kept.
            foreach (var accountFood in accountFoodsResult.Items)
            {
                if (virtualItemMap.ContainsKey(accountFood.Id))
                {
                    var detail = new AccountFoodWithDetailsModel
                    {
                        AccountFood = accountFood,
                        VirtualItem = virtualItemMap[accountFood.Id]
                    };
                    result.Add(detail);
                }
            }

            // The continuation token comes from the account food page, not from the virtual item
            // query.
            return new PagedResult<AccountFoodWithDetailsModel> { Items = result, ContinuationToken = accountFoodsResult.ContinuationToken };
        }

        /// <summary>
        /// Paged queries go straight to the reader; unpaged ones gather every page through
        /// GetAllAsync and return a null continuation token.
        /// </summary>
        public async Task<PagedResult<AccountFoodModel>> HandleAsync(AccountFoodGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            if (query.Paged)
            {
                return await accountFoodReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var allItems = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

                var result = new PagedResult<AccountFoodModel>
                {
                    ContinuationToken = null,
                    Items = allItems ?? new List<AccountFoodModel>()
                };

                return result;
            }
        }

        /// <summary>
        /// Collects all matching account foods by reading each id batch page by page until the
        /// reader returns a null continuation token. It overwrites query.Ids and
        /// query.PageParameters as it goes, so afterwards the caller's query holds the last batch
        /// and page settings.
        /// </summary>
        private async Task<IEnumerable<AccountFoodModel>> GetAllAsync(AccountFoodGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = new List<AccountFoodModel>();

            // Execute reads in batches
            IEnumerable<IEnumerable<string>> executions = new List<List<string>> { null };
            // Without this branch, executions holds one null batch, meaning a single pass with no
            // id filter; an empty Ids list takes that path too, so Ids becomes null for that pass.
            if (query.Ids != null && query.Ids.Any())
            {
                // Id lists are split by Chunker.ChunkBy with size 400, and each batch is read as
                // its own query.
                executions = Chunker.ChunkBy(query.Ids, 400);
            }

            foreach (var batch in executions)
            {
                query.Ids = batch;

                string continuationToken = null;
                while (true)
                {
                    // Up to 1000 items are requested per page, and the first request of each batch
                    // has no continuation token.
                    query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };
                    var pagedResult = await accountFoodReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        result.AddRange(pagedResult.Items);
                    }

                    // Example: pages that return tokens t1, then t2, then null mean three reads
                    // for the batch, with all items appended in order.
                    if (pagedResult.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = pagedResult.ContinuationToken;
                }
            }

            return result;
        }
    }
}
