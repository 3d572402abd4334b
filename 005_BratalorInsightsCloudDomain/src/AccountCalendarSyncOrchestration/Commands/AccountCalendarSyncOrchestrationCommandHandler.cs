/*
 * Carries out sync-orchestration commands. Create, rewind and terminate go straight to the
 * orchestration repository; rewind and terminate pass the command's identifier and the request's
 * reason. Processing a batch loads the account calendars for the given ids through the calendar
 * query handler. It then sends each calendar an update-ICS-file command through the calendar
 * command handler and counts each one in the returned batch result. The calendars are handled one
 * at a time, so an exception from any update ends the batch and the count gathered so far is not
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Queries;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands
{
    public class AccountCalendarSyncOrchestrationCommandHandler : IAccountCalendarSyncOrchestrationCommandHandler
    {
        private readonly IAccountCalendarSyncOrchestrationRepository accountCalendarSyncOrchestrationRepository;

        private readonly IAccountCalendarQueryHandler accountCalendarQueryHandler;

        private readonly IAccountCalendarCommandHandler accountCalendarCommandHandler;

        public AccountCalendarSyncOrchestrationCommandHandler(
            IAccountCalendarSyncOrchestrationRepository accountCalendarSyncOrchestrationRepository,
            IAccountCalendarQueryHandler accountCalendarQueryHandler,
            IAccountCalendarCommandHandler accountCalendarCommandHandler)
        {
            this.accountCalendarSyncOrchestrationRepository = accountCalendarSyncOrchestrationRepository;

            this.accountCalendarQueryHandler = accountCalendarQueryHandler;

            this.accountCalendarCommandHandler = accountCalendarCommandHandler;
        }

        public async Task<AccountCalendarSyncOrchestrationModel> HandleAsync(AccountCalendarSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // The repository receives null as input, in line with a create request that carries
            // none; the command object itself is not read.
            return await accountCalendarSyncOrchestrationRepository.CreateAsync(null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountCalendarSyncOrchestrationModel> HandleAsync(AccountCalendarSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await accountCalendarSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountCalendarSyncOrchestrationModel> HandleAsync(AccountCalendarSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await accountCalendarSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountCalendarSyncBatchResultModel> HandleAsync(AccountCalendarSyncOrchestrationCommand<AccountCalendarSyncOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default)
        {
            var batchResult = new AccountCalendarSyncBatchResultModel();

            // A null or empty id list returns a zero count without any query.
            if (command.Request.AccountCalendarSyncIds == null || !command.Request.AccountCalendarSyncIds.Any())
            {
                return batchResult;
            }

            // The count follows the calendars that come back, not the ids sent; e.g. if three ids
            // return two calendars, ICSFilesUpdated ends at 2.
            var accountCalendars = await GetAccountCalendarsAsync(command.Request.AccountCalendarSyncIds).ConfigureAwait(false);
            foreach (var accountCalendar in accountCalendars)
            {
                // Each update is awaited before the next one starts, so updates run in the order
                // the query returned.
                await ProcessAccountCalendarICSFileAsync(accountCalendar, batchResult, cancellationToken).ConfigureAwait(false);
            }

            return batchResult;
        }

        private async Task<IEnumerable<AccountCalendarModel>> GetAccountCalendarsAsync(IEnumerable<string> accountCalendarSyncIds)
        {
            var query = new AccountCalendarGetAllQuery
            {
                Ids = accountCalendarSyncIds
            };

            // A null Items list becomes an empty list, so the caller's loop needs no null check.
            var accountCalendars = (await accountCalendarQueryHandler.HandleAsync(query).ConfigureAwait(false)).Items?.ToList();
            if (accountCalendars == null)
            {
                accountCalendars = new List<AccountCalendarModel>();
            }

            return accountCalendars;
        }

        private async Task ProcessAccountCalendarICSFileAsync(AccountCalendarModel accountCalendar, AccountCalendarSyncBatchResultModel batchResult, CancellationToken cancellationToken)
        {
            // The update request carries no data; only the calendar's Id reaches the calendar
            // command handler.
            var accountCalendarCommand = new AccountCalendarCommand<AccountCalendarUpdateIcsFileRequest>(new AccountCalendarIdentifier(accountCalendar.Id), new AccountCalendarUpdateIcsFileRequest());

            await accountCalendarCommandHandler.HandleAsync(accountCalendarCommand, cancellationToken).ConfigureAwait(false);

            // The count goes up only after the handler returns, so a calendar whose update throws
            // is never counted.
            batchResult.ICSFilesUpdated++;
        }
    }
}
