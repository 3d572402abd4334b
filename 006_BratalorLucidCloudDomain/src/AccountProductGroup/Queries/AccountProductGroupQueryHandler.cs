/*
 * Answers the account product group queries by checking the required ids, reading through the
 * injected reader and then shaping what comes back. Get by id can narrow a group to one
 * distributor. Get all either returns one page from the reader or gathers every page into a single
 * result. The summary, with-details and by-name queries reuse those two paths. The with-details
 * query adds published, non-archived product summaries that it fetches from the distributor
 * product handler, one distributor at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries
{
    /// <summary>
    /// Query handler for the AccountProductGroup queries
    /// </summary>
    public class AccountProductGroupQueryHandler : IAccountProductGroupQueryHandler
    {
        #region Private Variables
        /// <summary>
        /// Source of stored groups; every query here ends in a call to this reader.
        /// </summary>
        private readonly IAccountProductGroupReader accountProductGroupReader;
        private readonly IClientQueryHandler clientQueryHandler;
        /// <summary>
        /// Used only by the with-details query to turn stored product ids into product summaries.
        /// </summary>
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        #endregion

        #region Construction
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="accountProductGroupReader"></param> <param name="clientQueryHandler"></param> <param name="distributorProductQueryHandler"></param>
        
        public AccountProductGroupQueryHandler(IAccountProductGroupReader accountProductGroupReader, IClientQueryHandler clientQueryHandler, IDistributorProductQueryHandler distributorProductQueryHandler)
        {
            this.accountProductGroupReader = accountProductGroupReader;
            this.clientQueryHandler = clientQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
        }
        #endregion

        #region Public Methods

        /// <inheritdoc />
        public async Task<AccountProductGroupModel> HandleAsync(AccountProductGroupGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = await accountProductGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // A null or empty DistributorId returns the group unfiltered.
            if (!string.IsNullOrEmpty(query.DistributorId)) {
                // The null-conditional keeps a missing list null rather than empty. Example:
                // DistributorIds [A, B] with DistributorId B becomes [B].
                result.DistributorIds = result.DistributorIds?.Where(d => d == query.DistributorId).ToList();
                // Product ids belonging to other distributors are dropped too, so both lists
                // describe the same distributor.
                result.ProductIds = result.ProductIds?.Where(p=>p.DistributorId == query.DistributorId).ToList(); 
            }
            return result;
        }

        /// <inheritdoc />
        public async Task<PagedResult<AccountProductGroupModel>> HandleAsync(AccountProductGroupGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            // Paged is true unless the caller clears it, because the query's constructor sets it.
            if (query.Paged)
            {
                // Returns the reader's page as is, so the caller follows its continuation token
                // for more.
                var pagedResult = await accountProductGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                return pagedResult;
            }
            else
            {
                // get all of the matching results using a paged query
                var pagedResult = await AggregateReaderIterator.GetAllWithIdsAsync(
                    async (p, ids) =>
                    {
                        // The callback writes into the caller's own query object, so after the
                        // call its Ids and PageParameters hold the values from the last read.
                        query.Ids = ids;
                        query.PageParameters = p;
                        return await accountProductGroupReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    },
                    query.Ids,
                    1000,
                    400
                ).ConfigureAwait(false);

                // A null continuation token tells the caller every match is already in Items.
                return new PagedResult<AccountProductGroupModel>() { ContinuationToken = null, Items = pagedResult };
            }
        }

        /// <inheritdoc />
        public async Task<PagedResult<AccountProductGroupSummaryModel>> HandleAsync(AccountProductGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            // The inner query's Paged flag decides between one page and all pages, and its
            // continuation token is passed through unchanged.
            var AccountProductGroupResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            // map the accountproductgroup details to summaries
            return new PagedResult<AccountProductGroupSummaryModel>()
            {
                ContinuationToken = AccountProductGroupResult.ContinuationToken,
                Items = AccountProductGroupResult.Items?.Select(Map).ToList()
            };
        }

        public async Task<AccountProductGroupWithDetailsModel> HandleAsync(AccountProductGroupGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            var result = new AccountProductGroupWithDetailsModel();
            // Goes through get by id so the distributor filter applies before any product lookup.
            result.AccountProductGroup = await HandleAsync(new AccountProductGroupGetByIdQuery()
            {
                AccountId = query.AccountId,
                Id = query.Id,
                DistributorId = query.DistributorId
            }, cancellationToken).ConfigureAwait(false);

            // With no product ids, Products stays null rather than empty.
            if (result.AccountProductGroup.ProductIds != null && result.AccountProductGroup.ProductIds.Any())
            {
                var products = new List<DistributorProduct.Models.DistributorProductSummaryModel>();
                // One product query runs per distributor. Example: ids {A:p1, A:p2, B:p3} give two
                // calls, A with [p1, p2] and B with [p3].
                var productIdGroups = result.AccountProductGroup.ProductIds.GroupBy(p => p.DistributorId);
                foreach (var productIdGroup in productIdGroups)
                {
                    // don't page here - as passing in all the productIds
                    var distributorProducts = (await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllSummariesQuery()
                    {
                        Query = new DistributorProductGetAllQuery()
                        {
                            Paged = false,
                            DistributorId = productIdGroup.Key,
                            Ids = productIdGroup.Select(p => p.Id).ToList(),
                            Archived = false,
                            Published = true,
                        }
                    }, cancellationToken).ConfigureAwait(false)).Items;
                    {
                        // Ids that match no published, non-archived product add nothing, so
                        // Products can hold fewer entries than ProductIds.
                        if (distributorProducts != null) products.AddRange(distributorProducts);
                    }
                }

                result.Products = products;
            }
            return result;
        }

        public async Task<AccountProductGroupModel> HandleAsync(AccountProductGroupGetByNameQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Name, nameof(query.Name));

            // Reuses the get-all reader filtered by Name, without Ids or a distributor.
            var getAllQuery = new AccountProductGroupGetAllQuery() { AccountId = query.AccountId, Name = query.Name };
            // The message names the group that was looked for and is handed to the iterator for
            // the case where no match is found.
            return await AggregateReaderIterator.GetSingleAsync(async (p) =>
            {
                // Each page request from the iterator updates the shared query before the read.
                getAllQuery.PageParameters = p;
                return await accountProductGroupReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
            }, "AccountProductGroup with Name " + query.Name + " not found").ConfigureAwait(false);
        }
        #endregion
        #region Mapping Methods
        /// <summary>
        /// Maps a <see cref="AccountProductGroupSummaryModel"/> from a <see cref="AccountProductGroupModel"/>
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static AccountProductGroupSummaryModel Map(AccountProductGroupModel model)
        {
            // Used by the summaries query; it copies only Id and Name and drops the ids and
            // AggregateInfo.
            return new AccountProductGroupSummaryModel()
            {
                Id = model.Id,
                Name = model.Name
            };
        }
        #endregion
    }
}
