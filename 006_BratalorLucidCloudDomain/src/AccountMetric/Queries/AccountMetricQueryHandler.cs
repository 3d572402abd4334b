/*
 * Answers account-metric queries by passing them to the reader. A single lookup and a paged list
 * go straight through. An unpaged list is built by splitting the Ids into chunks and draining each
 * chunk page by page. The Ids query reuses that list path and keeps only the Id of each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries
{
	
	public class AccountMetricQueryHandler : IAccountMetricQueryHandler
	{
		private readonly IAccountMetricReader accountMetricReader;
        private readonly IClientQueryHandler clientQueryHandler;

        public AccountMetricQueryHandler(IAccountMetricReader accountMetricReader, IClientQueryHandler clientQueryHandler)
		{
			this.accountMetricReader = accountMetricReader;
            this.clientQueryHandler = clientQueryHandler;
		}

		public async Task<AccountMetricModel> HandleAsync(AccountMetricGetByIdQuery query,
			CancellationToken cancellationToken = default)
		{
			RequiredStringValidator.Validate(query.Id, "Id");

			return await accountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		}

		public async Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query,
			CancellationToken cancellationToken = default)
		{
            if (query.Paged)
            {
                return await accountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            if (query.Ids == null || !query.Ids.Any())
            {
                throw new InvalidOperationException("Cannot set Paged to false and not set Ids");
            }

            var results = new List<AccountMetricModel>();
            string token = null;

            // Each chunk of up to 400 Ids gets its own continuation loop. The token is reset to
            // null at the start of each chunk, so paging restarts for every chunk.
            foreach (var idChunk in query.Ids.ChunkBy(400))
            {
                token = null;
                do
                {
                    query.PageParameters = new PageParametersModel { ContinuationToken = token, MaxItemCount = 1000 };
                    // The query itself is changed here: PageParameters and Ids are overwritten on
                    // every call, so after the handler returns, the caller's query holds the last
                    // chunk and page settings.
                    query.Ids = idChunk;
                    var result = await accountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    if (result.Items != null && result.Items.Any())
                    {
                        results.AddRange(result.Items);
                    }

                    // For example, a chunk whose matches span three pages returns two non-null
                    // tokens; the null token on the third call then ends that chunk's loop.
                    if (result.ContinuationToken != null)
                    {
                        token = result.ContinuationToken;
                    }
                    else
                    {
                        break;
                    }
                } while (true);
            }

            // All pages of all chunks are returned together with no token, because nothing remains
            // to fetch.
            return new PagedResult<AccountMetricModel> { ContinuationToken = null, Items = results };
        }

        public async Task<PagedResult<string>> HandleAsync(AccountMetricGetAllIdsQuery query,
            CancellationToken cancellationToken = default)
        {
            if (query?.Query == null)
            {
                throw new ArgumentNullException(nameof(query.Query));
            }

            // This goes through the list handler above, so Paged false still requires Ids.
            var entries = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<string> { ContinuationToken = entries.ContinuationToken, Items = entries.Items?.Select(i => i.Id).ToList() };
        }
	}
}
