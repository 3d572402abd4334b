/*
 * Handles account-metric commands by loading, changing and saving AccountMetricAggregate instances
 * through the repository. Add builds a new aggregate and inserts it, while change loads, applies
 * and updates. Mark-dirty does the same as change, but it quietly ends when the record is missing
 * or already dirty, and it retries on concurrency conflicts. Update sits on top of these: it asks
 * the aggregator for fresh totals and routes them to change, or to add when no record exists yet.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Aggregate;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricCommandHandler : IAccountMetricCommandHandler
    {
        private readonly IAccountMetricRepository accountMetricRepository;
        /// <summary>
        /// Supplies the account totals, and only the update handler uses it.
        /// </summary>
        private readonly AccountMetricAggregator accountMetricAggregator;


        public AccountMetricCommandHandler(IAccountMetricRepository accountMetricRepository, AccountMetricAggregator accountMetricAggregator)
        {
            this.accountMetricRepository = accountMetricRepository;
            this.accountMetricAggregator = accountMetricAggregator;
        }

		public async Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
			// Add and update check the Id here, while change and mark-dirty leave it to LoadAsync
			// to resolve.
			RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

			var aggregate = new AccountMetricAggregate(command.Identifier, command.Request);
			return await accountMetricRepository.InsertAsync(aggregate, command.CreatedByUserId,cancellationToken: cancellationToken).ConfigureAwait(false);
		}

		public async Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
			// Drops any ETag the caller sent before the identifier goes to LoadAsync, so the
			// update works on the aggregate just loaded.
			command.Identifier.ETag = null;

			var aggregateWithMetadata = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
			aggregateWithMetadata.Aggregate.Apply(command.Request);
			return await accountMetricRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
		}

		public async Task HandleAsync(AccountMetricCommand<AccountMetricMarkDirtyRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
			command.Identifier.ETag = null;

			AggregateWithMetadata<AccountMetricAggregate> aggregateWithMetadata;
			try
			{
				aggregateWithMetadata = await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
			}
			catch (ObjectNotFoundException)
			{
				// A missing record is not an error here, because there is nothing to mark.
				return;
			}

			if (aggregateWithMetadata.Aggregate.Dirty)
			{
				// The record is already dirty, so no update is written.
				return;
			}
			aggregateWithMetadata.Aggregate.Apply(command.Request);

			// Counts the failed UpdateAsync calls. The fifth conflict is rethrown, so at most five
			// updates are tried, with four reloads and four one-second waits between them.
			var insertTries = 0;
			do
			{
				try
				{
					await accountMetricRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
					break;
				}
				catch (OptimisticConcurrencyException)
				{
					insertTries++;
					if (insertTries >= 5)
					{
						throw;
					}

					// Another writer changed the record, so it is reloaded and Dirty is checked
					// again; if that writer already marked it, nothing is left to do.
					aggregateWithMetadata =
						await accountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

					if (aggregateWithMetadata.Aggregate.Dirty)
					{
						return;
					}

					aggregateWithMetadata.Aggregate.Apply(command.Request);
					// Waits one second before retrying, and cancelling the token ends the wait
					// with an exception.
					await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(false);
				}
			} while (true);
		}

		public async Task<AccountMetricModel> HandleAsync(AccountMetricCommand<AccountMetricUpdateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
			RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
			
			// The totals are computed before the record is touched, so both branches below store
			// the same value.
			var totalMetrics = await accountMetricAggregator.GetAccountTotalMetricsAsync(command.Identifier.Id).ConfigureAwait(false);

			try
			{
				return await HandleAsync(new AccountMetricCommand<AccountMetricChangeRequest>(command.Identifier, new AccountMetricChangeRequest { TotalMetrics = totalMetrics}, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
			}
			catch (ObjectNotFoundException)
			{
				// The change path threw because no record exists for this Id, so the same totals
				// are inserted as a new record.
				return await HandleAsync(new AccountMetricCommand<AccountMetricAddRequest>(command.Identifier, new AccountMetricAddRequest() {TotalMetrics = totalMetrics}, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
			}
		}
    }
}
