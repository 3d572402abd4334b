/*
 * Serves account-metric reads by passing single-item and paged queries straight to the reader. The
 * id listing builds its result by running the filter query repeatedly: once per group of requested
 * ids, or once unfiltered when no ids are given, following continuation tokens within each group
 * until it is exhausted. All ids found are returned together in a single result that has no
 * continuation token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Queries
{
    public class AccountMetricQueryHandler : IAccountMetricQueryHandler
    {
        private readonly IAccountMetricReader accountMetricReader;

        public AccountMetricQueryHandler(IAccountMetricReader accountMetricReader)
        {
            this.accountMetricReader = accountMetricReader;
        }

        public async Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await accountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await accountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads every matching id into memory before returning, so the caller never pages.
        /// </summary>
        public async Task<PagedResult<string>> HandleAsync(AccountMetricGetAllIdsQuery query, CancellationToken cancellationToken)
        {
            // A null inner query lists the ids of all metrics.
            var subQuery = query.Query ?? new AccountMetricGetAllQuery();

            var identifiers = new List<string>();
            string continuationToken = null;
            // With no ids, a single null chunk gives one unfiltered pass; otherwise each chunk
            // from ChunkBy(400) is queried separately.
            var idChunker = (subQuery.Ids?.Any() ?? false) ? subQuery.Ids.ChunkBy(400) : new List<IEnumerable<string>> { null };
            foreach (var idChunk in idChunker)
            {
                // Paging restarts for each chunk, because a token belongs to the chunk it was
                // issued for.
                continuationToken = null;
                do
                {
                    // The caller's query object is reused, so its PageParameters and Ids are
                    // overwritten and keep the values from the last request.
                    subQuery.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };

                    subQuery.Ids = idChunk;

                    var pagedResult = await accountMetricReader.HandleAsync(subQuery, cancellationToken).ConfigureAwait(false);

                    if (pagedResult.Items?.Any() ?? false) identifiers.AddRange(pagedResult.Items.Select(x => x.Id));

                    // A null token ends this chunk; results collected so far are kept.
                    if (pagedResult.ContinuationToken == null) break;

                    continuationToken = pagedResult.ContinuationToken;
                } while (true);
            }
            // The null token tells callers that the list is complete.
            return new PagedResult<string>
            {
                ContinuationToken = null,
                Items = identifiers
            };
        }
    }
}
