/*
 * Drives the month metric orchestration: creating a run picks a month range, and the run's batch
 * steps then write per-account month records and roll them up into per-month system totals.
 * Account batches call ProcessAccountAsync, which stores each account's month figures twice, once
 * keyed account-then-month and once month-then-account. Month steps call ProcessMonthAsync, which
 * pages the month-keyed records, sums them, and stores that sum with a running total built on an
 * earlier stored month, so a month sees only accounts already written. Writes add first and change
 * on conflict, and removes ignore missing records, so running a step again overwrites instead of
 * failing.
 */
using System.Diagnostics;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Commands
{
    public class MonthMetricOrchestrationCommandHandler : IMonthMetricOrchestrationCommandHandler
    {
        private readonly IMonthMetricOrchestrationRepository monthMetricOrchestrationRepository;
        private readonly IMonthMetricOrchestrationQueryHandler monthMetricOrchestrationQueryHandler;
        private readonly IAccountMetricQueryHandler accountMetricQueryHandler;
        private readonly IAccountMetricCommandHandler accountMetricCommandHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IScanQueryHandler scanQueryHandler;
        private readonly IAccountMonthMetricQueryHandler accountMonthMetricQueryHandler;
        private readonly IAccountMonthMetricCommandHandler accountMonthMetricCommandHandler;
        private readonly IMonthAccountMetricQueryHandler monthAccountMetricQueryHandler;
        private readonly IMonthAccountMetricCommandHandler monthAccountMetricCommandHandler;
        private readonly ISystemMonthMetricQueryHandler systemMonthMetricQueryHandler;
        private readonly ISystemMonthMetricCommandHandler systemMonthMetricCommandHandler;
        /// <summary>
        /// Produces the per-month add requests for one account; these are the only figures
        /// ProcessAccountAsync writes.
        /// </summary>
        private readonly Domain.AccountMetric.MonthMetricAggregator monthMetricAggregator;

        public MonthMetricOrchestrationCommandHandler(
            IMonthMetricOrchestrationRepository monthMetricOrchestrationRepository,
            IMonthMetricOrchestrationQueryHandler monthMetricOrchestrationQueryHandler,
            IAccountMetricQueryHandler accountMetricQueryHandler,
            IAccountMetricCommandHandler accountMetricCommandHandler,
            IClientQueryHandler clientQueryHandler,
            IScanQueryHandler scanQueryHandler,
            IAccountMonthMetricQueryHandler accountMonthMetricQueryHandler,
            IAccountMonthMetricCommandHandler accountMonthMetricCommandHandler,
            IMonthAccountMetricQueryHandler monthAccountMetricQueryHandler,
            IMonthAccountMetricCommandHandler monthAccountMetricCommandHandler,
            ISystemMonthMetricQueryHandler systemMonthMetricQueryHandler,
            ISystemMonthMetricCommandHandler systemMonthMetricCommandHandler,
            Domain.AccountMetric.MonthMetricAggregator monthMetricAggregator)
        {
            this.monthMetricOrchestrationRepository = monthMetricOrchestrationRepository;
            this.monthMetricOrchestrationQueryHandler = monthMetricOrchestrationQueryHandler;
            this.accountMetricQueryHandler = accountMetricQueryHandler;
            this.accountMetricCommandHandler = accountMetricCommandHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.scanQueryHandler = scanQueryHandler;
            this.accountMonthMetricQueryHandler = accountMonthMetricQueryHandler;
            this.accountMonthMetricCommandHandler = accountMonthMetricCommandHandler;
            this.monthAccountMetricQueryHandler = monthAccountMetricQueryHandler;
            this.monthAccountMetricCommandHandler = monthAccountMetricCommandHandler;
            this.systemMonthMetricQueryHandler = systemMonthMetricQueryHandler;
            this.systemMonthMetricCommandHandler = systemMonthMetricCommandHandler;
            this.monthMetricAggregator = monthMetricAggregator;
        }

        public async Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<MonthMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A missing input is replaced so the Full check below can read it; what Full then
            // holds depends on that model's own defaults.
            if (command.Request.Input == null)
            {
                command.Request.Input = new MonthMetricOrchestrationCreateInputModel();
            }

            var input = new MonthMetricOrchestrationInputModel();
            // The range always ends at the month before the current UTC month, for both full and
            // incremental runs.
            input.LastMonth = this.GetLastCompletedMonth();
            // A full run starts at January 2023; an incremental run may move this start in
            // SetIncrementalFiltersAsync.
            input.FirstMonth = new Common.Models.MonthModel { Month = 1, Year = 2023 };

            if (!command.Request.Input.Full)
            {
                await this.SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
            }

            // The repository creates and returns the orchestration from the chosen range; no
            // months are processed here.
            return await this.monthMetricOrchestrationRepository
                .CreateAsync(input, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Takes the first day of the current UTC month and steps back one month, so a day in March
        /// yields February of the same year and a day in January yields December of the previous
        /// year, because AddMonths carries the year change.
        /// </summary>
        private Common.Models.MonthModel GetLastCompletedMonth()
        {
            var now = DateTime.UtcNow.Date;
            var currentMonth = new DateTime(now.Year, now.Month, 1);
            var retVal = currentMonth.AddMonths(-1);

            return new Common.Models.MonthModel { Year = retVal.Year, Month = retVal.Month };
        }

        /// <summary>
        /// Passes the orchestration identifier and the request's reason straight to the repository,
        /// with no checks here.
        /// </summary>
        public async Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await this.monthMetricOrchestrationRepository
                .RewindAsync(command.Identifier, command.Request.Reason, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Same pass-through as rewind, for terminating a run.
        /// </summary>
        public async Task<MonthMetricOrchestrationModel> HandleAsync(MonthMetricOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await this.monthMetricOrchestrationRepository
                .TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Moves only the start month, using the most recent orchestration; LastMonth stays as the
        /// caller set it. If the query throws ObjectNotFoundException, the exception is swallowed
        /// and the default start stays.
        /// </summary>
        private async Task SetIncrementalFiltersAsync(MonthMetricOrchestrationInputModel inputModel, CancellationToken cancellationToken = default)
        {
            try
            {
                var lastOrchestration = await this.monthMetricOrchestrationQueryHandler
                    .HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken)
                    .ConfigureAwait(false);

                // A completed run that recorded a LastMonth lets the new run begin at the month
                // after it, so months already finished are not redone.
                if (lastOrchestration.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Completed
                    && lastOrchestration.Input.LastMonth != null)
                {
                    // The return skips the fallback below, which would otherwise reset the start
                    // to the earlier run's FirstMonth.
                    inputModel.FirstMonth = lastOrchestration.Input.LastMonth.AddOneMonth();
                    return;
                }

                // Any other run, including a completed one without a LastMonth, makes the new run
                // start where that run started, so months it may have left unfinished are covered
                // again.
                if (lastOrchestration.Input.FirstMonth != null)
                {
                    inputModel.FirstMonth = lastOrchestration.Input.FirstMonth;
                }
            }
            catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
            {
            }
        }

        /// <summary>
        /// Handles accounts one at a time in request order. CompletedAccountMonths adds each
        /// account's count from ProcessAccountAsync, which includes months removed for being empty.
        /// </summary>
        public async Task<MonthMetricOrchestrationProcessAccountsBatchResultModel> HandleAsync(MonthMetricOrchestrationCommand<MonthMetricOrchestrationProcessAccountsBatchRequest> command, CancellationToken cancellationToken = default)
        {
            var stopwatch = Stopwatch.StartNew();
            // The clock is checked only after an account finishes, so one slow account can run
            // past twenty minutes; the limit only stops the next account from starting.
            var timeThreshold = TimeSpan.FromMinutes(20);
            var retVal = new MonthMetricOrchestrationProcessAccountsBatchResultModel();

            // Null or empty AccountIds return the new result with nothing recorded.
            if (command.Request.AccountIds == null || !command.Request.AccountIds.Any())
            {
                return retVal;
            }

            // A FirstMonth after LastMonth, by MonthModel's > operator, also does no work.
            if (command.Request.FirstMonth > command.Request.LastMonth)
            {
                return retVal;
            }

            // Finished ids are kept in a set so the unfinished list can be filtered from the
            // request; if an id appears twice and one copy has finished, neither copy is listed.
            var finishedAccountIdHashSet = new HashSet<string>();
            foreach (var accountId in command.Request.AccountIds)
            {
                var count = await this.ProcessAccountAsync(accountId, command.Request.FirstMonth, command.Request.LastMonth, cancellationToken)
                    .ConfigureAwait(false);
                retVal.CompletedAccountMonths += count;
                retVal.CompletedAccounts++;
                finishedAccountIdHashSet.Add(accountId);

                // Example: with AccountIds a, b, c and the clock past twenty minutes after b, the
                // result holds CompletedAccounts 2 and UnfinishedAccountIds with only c. If the
                // limit trips after the last account, the list is empty.
                if (stopwatch.Elapsed > timeThreshold)
                {
                    retVal.UnfinishedAccountIds = command.Request.AccountIds.Where(i => !finishedAccountIdHashSet.Contains(i)).ToList();
                    return retVal;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes each month the aggregator returns for one account into two records with the same
        /// figures: an account month record keyed by account then month id, and a month account
        /// record keyed by month id then account, which ProcessMonthAsync later pages by month.
        /// Returns how many months the aggregator gave, whether they were written or removed.
        /// </summary>
        private async Task<int> ProcessAccountAsync(string accountId, Common.Models.MonthModel firstMonth, Common.Models.MonthModel lastMonth, CancellationToken cancellationToken)
        {
            var accountMonths = await this.monthMetricAggregator.GetAccountMonthsAsync(
                    accountId,
                    firstMonth,
                    lastMonth,
                    cancellationToken)
                .ConfigureAwait(false);

            // With no months from the aggregator, nothing is written or removed and the account
            // adds zero months.
            if (accountMonths == null || !accountMonths.Any())
            {
                return 0;
            }

            foreach (var monthAddRequest in accountMonths)
            {
                // A month with empty figures removes both records rather than storing zeros;
                // ObjectNotFoundException is ignored, so a month never written, or already
                // removed, does not stop the account.
                if (monthAddRequest.MonthMetrics.IsEmpty())
                {
                    try
                    {
                        await this.accountMonthMetricCommandHandler.HandleAsync(
                                new AccountMonthMetricCommand<AccountMonthMetricRemoveRequest>(
                                    new AccountMonthMetricIdentifier(accountId, MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month)),
                                    new AccountMonthMetricRemoveRequest()),
                                cancellationToken)
                            .ConfigureAwait(false);
                    }
                    catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
                    {
                    }

                    try
                    {
                        await this.monthAccountMetricCommandHandler.HandleAsync(
                                new MonthAccountMetricCommand<MonthAccountMetricRemoveRequest>(
                                    new MonthAccountMetricIdentifier(MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month), accountId),
                                    new MonthAccountMetricRemoveRequest()),
                                cancellationToken)
                            .ConfigureAwait(false);
                    }
                    catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
                    {
                    }

                    // Skips the add-or-change writes below, which would recreate the records just
                    // removed.
                    continue;
                }

                // Adds first; if the record already exists, the catch sends a change with the new
                // MonthMetrics and TotalMetrics instead, so running a month again overwrites its
                // figures. Year and Month are not resent because the identifier already carries
                // the month id.
                try
                {
                    await this.accountMonthMetricCommandHandler.HandleAsync(
                            new AccountMonthMetricCommand<AccountMonthMetricAddRequest>(
                                new AccountMonthMetricIdentifier(accountId, MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month)),
                                monthAddRequest),
                            cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException)
                {
                    await this.accountMonthMetricCommandHandler.HandleAsync(
                            new AccountMonthMetricCommand<AccountMonthMetricChangeRequest>(
                                new AccountMonthMetricIdentifier(accountId, MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month)),
                                new AccountMonthMetricChangeRequest
                                {
                                    MonthMetrics = monthAddRequest.MonthMetrics,
                                    TotalMetrics = monthAddRequest.TotalMetrics
                                }),
                            cancellationToken)
                        .ConfigureAwait(false);
                }

                // Same add-then-change for the month-keyed copy, which carries Year and Month when
                // it is added.
                try
                {
                    await this.monthAccountMetricCommandHandler.HandleAsync(
                            new MonthAccountMetricCommand<MonthAccountMetricAddRequest>(
                                new MonthAccountMetricIdentifier(MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month), accountId),
                                new MonthAccountMetricAddRequest
                                {
                                    Year = monthAddRequest.Year,
                                    Month = monthAddRequest.Month,
                                    TotalMetrics = monthAddRequest.TotalMetrics,
                                    MonthMetrics = monthAddRequest.MonthMetrics
                                }),
                            cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException)
                {
                    await this.monthAccountMetricCommandHandler.HandleAsync(
                            new MonthAccountMetricCommand<MonthAccountMetricChangeRequest>(
                                new MonthAccountMetricIdentifier(MonthIdCalculator.Calculate(monthAddRequest.Year, monthAddRequest.Month), accountId),
                                new MonthAccountMetricChangeRequest
                                {
                                    MonthMetrics = monthAddRequest.MonthMetrics,
                                    TotalMetrics = monthAddRequest.TotalMetrics
                                }),
                            cancellationToken)
                        .ConfigureAwait(false);
                }
            }

            return accountMonths.Count();
        }

        /// <summary>
        /// Recomputes system month metrics from FirstMonth to LastMonth inclusive, oldest first,
        /// because each month's running total reads a total already stored for an earlier month.
        /// Example: FirstMonth January and LastMonth March of one year give CompletedMonths 3 and
        /// LastCompletedMonth March, unless twenty minutes pass first.
        /// </summary>
        public async Task<MonthMetricOrchestrationProcessMonthsResultModel> HandleAsync(MonthMetricOrchestrationCommand<MonthMetricOrchestrationProcessMonthsRequest> command, CancellationToken cancellationToken = default)
        {
            var stopwatch = Stopwatch.StartNew();
            var timeThreshold = TimeSpan.FromMinutes(20);
            var retVal = new MonthMetricOrchestrationProcessMonthsResultModel();

            // A FirstMonth after LastMonth returns a result with no months counted and
            // LastCompletedMonth not assigned.
            if (command.Request.FirstMonth > command.Request.LastMonth)
            {
                return retVal;
            }

            var currentMonth = command.Request.FirstMonth.Clone();
            while (currentMonth <= command.Request.LastMonth)
            {
                await this.ProcessMonthAsync(currentMonth, cancellationToken)
                    .ConfigureAwait(false);

                retVal.LastCompletedMonth = currentMonth.Clone();
                retVal.CompletedMonths++;

                // Checked after the month is recorded, so a stop never loses a finished month; the
                // caller can resume at the month after LastCompletedMonth.
                if (stopwatch.Elapsed > timeThreshold)
                {
                    return retVal;
                }

                currentMonth = currentMonth.AddOneMonth();
            }

            return retVal;
        }

        /// <summary>
        /// Sums the MonthMetrics of every month account record for the month. It then stores that
        /// sum with a running total as the system month metric, or removes the system record when
        /// the sum is empty.
        /// </summary>
        private async Task ProcessMonthAsync(Common.Models.MonthModel month, CancellationToken cancellationToken = default)
        {
            var monthMetric = new Common.Models.MonthMetricModel();
            string continuationToken = null;
            // Reads pages of up to 1000 records until the reader returns no continuation token,
            // passing each page's token to the next request.
            while (true)
            {
                var monthAccounts =
                    await this.monthAccountMetricQueryHandler.HandleAsync(
                            new MonthAccountMetricGetAllQuery { MonthId = MonthIdCalculator.Calculate(month), PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 1000 } })
                        .ConfigureAwait(false);

                // A page with null or no items adds nothing, but the loop still follows its token.
                if (monthAccounts.Items != null && monthAccounts.Items.Any())
                {
                    foreach (var monthAccount in monthAccounts.Items)
                    {
                        monthMetric = Common.Models.MonthMetricModel.Add(monthMetric, monthAccount.MonthMetrics);
                    }
                }

                if (monthAccounts.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = monthAccounts.ContinuationToken;
            }

            // An empty month keeps no system record, so one left from an earlier run is removed,
            // and a missing one is ignored.
            if (monthMetric.IsEmpty())
            {
                try
                {
                    await this.systemMonthMetricCommandHandler.HandleAsync(new SystemMonthMetricCommand<SystemMonthMetricRemoveRequest>(
                        new SystemMonthMetricIdentifier(MonthIdCalculator.Calculate(month)),
                        new SystemMonthMetricRemoveRequest()), cancellationToken).ConfigureAwait(false);
                }
                catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
                {
                }
            }
            else
            {
                // The running total comes from the system record the reader returns for
                // BeforeMonthId set to this month; when none is found, it starts from an empty
                // model. Example: a stored total T and this month's sum M are saved as
                // MonthMetrics M and TotalMetrics T plus M.
                Common.Models.MonthMetricModel lastTotalMetrics;
                try
                {
                    var lastSystemMonthMetric = await this.systemMonthMetricQueryHandler
                        .HandleAsync(new SystemMonthMetricGetLastQuery { BeforeMonthId = MonthIdCalculator.Calculate(month) }, cancellationToken)
                        .ConfigureAwait(false);

                    lastTotalMetrics = lastSystemMonthMetric.TotalMetrics;
                }
                catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException)
                {
                    lastTotalMetrics = new Common.Models.MonthMetricModel();
                }

                var totalMetric = Common.Models.MonthMetricModel.Add(lastTotalMetrics, monthMetric);

                // Only this month's record is written. After an earlier month changes, later
                // months' totals change only when those months are processed again.
                try
                {
                    await this.systemMonthMetricCommandHandler.HandleAsync(new SystemMonthMetricCommand<SystemMonthMetricAddRequest>(
                            new SystemMonthMetricIdentifier(MonthIdCalculator.Calculate(month)),
                            new SystemMonthMetricAddRequest { MonthMetrics = monthMetric, TotalMetrics = totalMetric, Month = month.Month, Year = month.Year }),
                        cancellationToken).ConfigureAwait(false);
                }
                catch (ZettaVision.CloudCore.Domain.Exceptions.ObjectAlreadyExistsException)
                {
                    await this.systemMonthMetricCommandHandler.HandleAsync(new SystemMonthMetricCommand<SystemMonthMetricChangeRequest>(
                            new SystemMonthMetricIdentifier(MonthIdCalculator.Calculate(month)),
                            new SystemMonthMetricChangeRequest { MonthMetrics = monthMetric, TotalMetrics = totalMetric }),
                        cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
