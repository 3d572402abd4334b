/*
 * Executes add, change and remove commands for month metric records against
 * IAccountMonthMetricRepository. Add builds a new aggregate after checking that the id matches the
 * request's year and month. Change loads the stored aggregate, applies the new metrics and writes
 * the same loaded wrapper back. Remove deletes by identifier. Change and remove clear the
 * identifier's ETag before reaching the repository, and each path passes the command's user id or
 * cancellation token through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands
{
    public class AccountMonthMetricCommandHandler : IAccountMonthMetricCommandHandler
    {
        private readonly IAccountMonthMetricRepository accountMonthMetricRepository;

        public AccountMonthMetricCommandHandler(IAccountMonthMetricRepository accountMonthMetricRepository)
        {
            this.accountMonthMetricRepository = accountMonthMetricRepository;
        }

        public async Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricCommand<AccountMonthMetricAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Both identifier parts are validated before the month id comparison below.
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // The id must equal the id MonthIdCalculator produces for the request's Year and
            // Month. Otherwise InvalidOperationException is thrown and nothing is inserted.
            if (command.Identifier.Id != MonthIdCalculator.Calculate(command.Request.Year, command.Request.Month))
            {
                throw new InvalidOperationException("Id must match the Year and Month");
            }

            return await accountMonthMetricRepository.InsertAsync(new AccountMonthMetricAggregate(command.Identifier, command.Request), command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountMonthMetricModel> HandleAsync(AccountMonthMetricCommand<AccountMonthMetricChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Any ETag the caller supplied is discarded before the identifier is used to load the
            // record.
            command.Identifier.ETag = null;
            var withMetadata = await accountMonthMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Apply replaces both metric sets on the loaded aggregate, and UpdateAsync then
            // receives that same loaded wrapper.
            withMetadata.Aggregate.Apply(command.Request);

            return await accountMonthMetricRepository.UpdateAsync(withMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The remove request carries no data; it is null-checked only, and the record is chosen by
        /// the identifier alone.
        /// </summary>
        public async Task HandleAsync(AccountMonthMetricCommand<AccountMonthMetricRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // As in the change path, the caller's ETag is cleared before the delete call.
            command.Identifier.ETag = null;

            await accountMonthMetricRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}
