/*
 * Answers reads of month metric records through IAccountMonthMetricReader: by id, as one page or
 * as a complete list, and the latest record before a given month id. The complete-list and
 * latest-record reads go through AggregateReaderIterator. They hand it a callback that sets the
 * supplied page parameters on the query and calls the reader once per page. Account ids are
 * validated before any read.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain.Models;
using System;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries
{
    public class AccountMonthMetricQueryHandler : IAccountMonthMetricQueryHandler
    {
        private readonly IAccountMonthMetricReader accountMonthMetricReader;
        private readonly IClientQueryHandler clientQueryHandler;

        public AccountMonthMetricQueryHandler(IAccountMonthMetricReader accountMonthMetricReader, IClientQueryHandler clientQueryHandler)
        {
            this.accountMonthMetricReader = accountMonthMetricReader;
            this.clientQueryHandler = clientQueryHandler;
        }

        /// <summary>
        /// Both the account id and the record id are required before the reader is called.
        /// </summary>
        public async Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await accountMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AccountMonthMetricModel>> HandleAsync(AccountMonthMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            // With Paged set, the caller's own page parameters pass straight to the reader.
            // Otherwise all pages are gathered at 1000 per page and returned together with a null
            // continuation token.
            if (query.Paged)
            {
                return await accountMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var items = await AggregateReaderIterator.GetAllAsync(async (p) =>
                {
                    // The callback overwrites PageParameters on the caller's query object, so that
                    // object is left holding the last page parameters used.
                    query.PageParameters = p;
                    return await accountMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                }, 1000).ConfigureAwait(false);

                return new PagedResult<AccountMonthMetricModel>() { ContinuationToken = null, Items = items };
            }
        }

        /// <summary>
        /// Builds a descending-order GetAll query limited by BeforeMonthId, and GetSingleAsync
        /// takes the first record in that order. The message text is used for the case where none
        /// is found. MonthMetricAggregator treats an ObjectNotFoundException from this call as
        /// having no earlier totals.
        /// </summary>
        public async Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricGetLastQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            var getAllQuery = new AccountMonthMetricGetAllQuery()
            {
                AccountId = query.AccountId,
                OrderByDirection = Common.Models.OrderByDirectionEnum.Desc,
                BeforeMonthId = query.BeforeMonthId
            };

            return await AggregateReaderIterator.GetSingleAsync(async (p) =>
            {
                getAllQuery.PageParameters = p;
                return await accountMonthMetricReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
            }, $"Last AccountMonthMetric with Account {query.AccountId} not found").ConfigureAwait(false);
        }
    }
}
