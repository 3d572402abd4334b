/*
 * Builds monthly scan and client counts for two programs, first per account and then as
 * program-wide sums, and stores each month as a record keyed by a month number. RunAsync runs four
 * stages in a fixed order: Pro per-account counts from raw sessions and clients, Pro monthly
 * totals summed from those per-account records, then the same two steps for Compass. Each
 * monthly-total stage reads what its per-account stage has just written, so the order matters.
 * Each stage resumes after the latest stored month and carries running totals forward, and the Pro
 * stages can restart from the beginning in full mode. Progress is logged on the run aggregate, a
 * Completed state stops the work, and any failure is emailed as JSON and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Compass.WebClient.Domain.Client.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.Common.Infrastructure;
using Bratalor.SessionCounter.Domain.Common.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Aggregate;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using Bratalor.Pro.WebClient.Domain.Client.Models;
using Bratalor.Pro.WebClient.Domain.Session.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Infrastructure;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Infrastructure;
using ZettaVision.CloudCore.Domain.Run.Models;
using Newtonsoft.Json;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Runner
{
    /// <summary>
    /// Runs one scan-count run. No per-run state is kept in fields, so all progress lives in the
    /// stored run aggregate and the count records, and one instance can serve runs one after
    /// another.
    /// </summary>
    public class ScanCountRunRunner : IRunRunner<ScanCountRunIdentifier>
    {
        /// <summary>
        /// Read side of the run: gives the starting state in RunAsync and the model sent in the
        /// failure email.
        /// </summary>
        private readonly IScanCountRunReader scanCountRunReader;
        /// <summary>
        /// Loads and saves the run aggregate. Every log entry goes through it, and its update
        /// returns the model whose State the stages check.
        /// </summary>
        private readonly IScanCountRunRepository scanCountRunRepository;
        /// <summary>
        /// Returns the latest per-account month record for a program and account. The Pro path
        /// turns ObjectNotFoundException from it into null.
        /// </summary>
        private readonly IAccountMonthlyScanCountQueryHandler accountMonthlyScanCountQueryHandler;
        private readonly IAccountMonthlyScanCountCommandHandler accountMonthlyScanCountCommandHandler;
        /// <summary>
        /// Pages through all per-account records of one program and month. Both monthly-total
        /// stages sum these pages.
        /// </summary>
        private readonly IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler;
        private readonly IMonthlyScanCountQueryHandler monthlyScanCountQueryHandler;
        /// <summary>
        /// Writes one program-wide month record and returns it, so the next month can add onto its
        /// running totals.
        /// </summary>
        private readonly IMonthlyScanCountCommandHandler monthlyScanCountCommandHandler;
        private readonly IProAccountReader proAccountReader;
        private readonly IProClientReader proClientReader;
        private readonly IProSessionReader proSessionReader;
        /// <summary>
        /// Supplies the product list that maps a session's ProductId to its generic product names.
        /// </summary>
        private readonly IProProductIdMapReader proProductIdMapReader;
        private readonly ICompassAccountReader compassAccountReader;
        private readonly ICompassClientReader compassClientReader;
        private readonly ICompassSessionReader compassSessionReader;
        /// <summary>
        /// Used only in RunAsync's catch block to send the failure notification.
        /// </summary>
        private readonly IEmailer emailer;

        /// <summary>
        /// Keeps each injected dependency as given. Nothing is called until RunAsync.
        /// </summary>
        public ScanCountRunRunner(IScanCountRunReader scanCountRunReader,
            IScanCountRunRepository scanCountRunRepository,
            IAccountMonthlyScanCountQueryHandler accountMonthlyScanCountQueryHandler,
            IAccountMonthlyScanCountCommandHandler accountMonthlyScanCountCommandHandler,
            IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler,
            IMonthlyScanCountQueryHandler monthlyScanCountQueryHandler,
            IMonthlyScanCountCommandHandler monthlyScanCountCommandHandler,
            IProAccountReader proAccountReader, 
            IProClientReader proClientReader, 
            IProSessionReader proSessionReader,
            IProProductIdMapReader proProductIdMapReader,
            ICompassAccountReader compassAccountReader, 
            ICompassClientReader compassClientReader, 
            ICompassSessionReader compassSessionReader,
            IEmailer emailer)
        {
            this.scanCountRunReader = scanCountRunReader;
            this.scanCountRunRepository = scanCountRunRepository;
            this.accountMonthlyScanCountQueryHandler = accountMonthlyScanCountQueryHandler;
            this.accountMonthlyScanCountCommandHandler = accountMonthlyScanCountCommandHandler;
            this.monthlyAccountScanCountQueryHandler = monthlyAccountScanCountQueryHandler;
            this.monthlyScanCountQueryHandler = monthlyScanCountQueryHandler;
            this.monthlyScanCountCommandHandler = monthlyScanCountCommandHandler;
            this.proAccountReader = proAccountReader;
            this.proClientReader = proClientReader;
            this.proSessionReader = proSessionReader;
            this.proProductIdMapReader = proProductIdMapReader;
            this.compassAccountReader = compassAccountReader;
            this.compassClientReader = compassClientReader;
            this.compassSessionReader = compassSessionReader;
            this.emailer = emailer;
        }

        /// <summary>
        /// Runs the four stages in order. Each stage returns the run model saved with its last log
        /// entry, and a Completed state on that model ends the run early. The full flag is read
        /// once from the stored run and reaches only the two Pro stages.
        /// </summary>
        public async Task RunAsync(ScanCountRunIdentifier identifier, CancellationToken cancellationToken = default)
        {
            try
            {
                // Clears the ETag on the identifier that every later repository load in this run
                // receives.
                identifier.ETag = null;
                var model = await this.scanCountRunReader.HandleAsync(new ScanCountRunGetByIdQuery { Id = identifier.Id })
                    .ConfigureAwait(false);

                // A run already marked Completed returns before any stage writes a log entry.
                if (model.State == RunStateEnum.Completed)
                    return;

                // From here on, model holds the result of the previous stage's last log entry
                // rather than the first read.
                model = await this.CalcuateProAccountMonthlyCountsAsync(identifier, model.Full).ConfigureAwait(false);
                if (model.State == RunStateEnum.Completed)
                    return;

                model = await this.CalcuateProMonthlyCountsAsync(identifier, model.Full).ConfigureAwait(false);
                if (model.State == RunStateEnum.Completed)
                    return;

                // The Compass stages take no full flag and always continue after their latest
                // stored month.
                model = await this.CalcuateCompassAccountMonthlyCountsAsync(identifier).ConfigureAwait(false);
                if (model.State == RunStateEnum.Completed)
                    return;

                // The last stage's returned model is not checked because no stage follows it.
                await this.CalcuateCompassMonthlyCountsAsync(identifier).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The try block's model is out of scope here, so the run is read again by id. If
                // this read or the send below throws, that exception propagates in place of the
                // original one.
                var scanCountRunModel = await this.scanCountRunReader.HandleAsync(new ScanCountRunGetByIdQuery { Id = identifier.Id }).ConfigureAwait(false);
                // Error is set on this copy so the serialized body carries the exception text and
                // its stack trace.
                scanCountRunModel.Error = ex.ToString();
                // The whole run model, including its log entries, becomes the indented JSON body
                // of the email.
                var body = JsonConvert.SerializeObject(scanCountRunModel, Formatting.Indented);
                await this.emailer.SendAsync(
                    new EmailSendRequestModel
                    {
                        To = new List<string> { "first.recipient@mail.example", "second.recipient@mail.example" },
                        Subject = "Session Count Runner Notification",
                        Body = body
                    }).ConfigureAwait(false);
                // Rethrows with the original stack, so the caller still sees the run as failed
                // after the email is sent.
                throw;
            }
        }
        
        /// <summary>
        /// For every Pro clinic id, finds the next unrecorded month and fetches that account's
        /// clients and sessions for the whole unrecorded span with one call each. It then splits
        /// them into months in memory and writes one record per month, oldest first. Each written
        /// record becomes the base for the next month's running totals, so the ascending order is
        /// required. Unlike the monthly-total stages, this stage does not check the run state
        /// between accounts or months.
        /// </summary>
        private async Task<ScanCountRunModel> CalcuateProAccountMonthlyCountsAsync(ScanCountRunIdentifier identifier, bool isFull)
        {
            // Stage start time. AddLogEntryAsync measures each entry's duration from it.
            var runDate = DateTime.UtcNow;
            

            await this.AddLogEntryAsync(identifier, runDate, "Started Pro Account Monthly Scan Count Run")
                .ConfigureAwait(false);

            var proAccountIds = await this.proAccountReader.GetAllClinicIdsAsync().ConfigureAwait(false);

            var products = await this.proProductIdMapReader.HandleAsync().ConfigureAwait(false);

            // Keyed by product Id for one lookup per session. ToDictionary throws
            // ArgumentException if two products share an Id, which fails the whole run.
            var productDictionary = products.ToDictionary(p => p.Id);

            // Computed once per stage, so every account in this stage is brought up to the same
            // month.
            var lastCompletedMonth = GetLastCompletedMonthStartDate();
            
            foreach (string proAccountId in proAccountIds)
            {
                // Null when the account has no record yet.
                var latestAccountMonthlyScanCount =
                    await GetLastMonthScanCountAsync(proAccountId).ConfigureAwait(false);

                // In full mode the stored record can be set aside in favour of the fixed start
                // month. GetLatestAccountMonthyScanRecorded holds that rule.
                var latestMonthRecorded = GetLatestAccountMonthyScanRecorded(isFull, latestAccountMonthlyScanCount);
                // A recount from the start month starts its totals from zero, not from an ignored record.
                if (latestMonthRecorded != latestAccountMonthlyScanCount?.Id.GetDateFromMonthId())
                    latestAccountMonthlyScanCount = null;

                //completed month count recorded. no more months to record
                if (latestMonthRecorded >= lastCompletedMonth)
                    continue;

                // Month distance including whole years. With latest recorded month 10 and last
                // completed month 2 of the next year, this gives 12 + (2 - 10) = 4, so months 11,
                // 12, 1 and 2 are written. The check above guarantees at least 1.
                int numberOfMonthsTobeRecorded = ((lastCompletedMonth.Year - latestMonthRecorded.Year) * 12) +
                                                 (lastCompletedMonth.Month - latestMonthRecorded.Month);

                // The span runs from the first unrecorded month up to, but not including, the
                // month after the last completed one. ToUniversalTime treats a DateTime of
                // unspecified kind as local time, so the month boundaries become local midnights
                // expressed in UTC.
                DateTime unRecordedPeriodStartDateUtc = latestMonthRecorded.AddMonths(1).ToUniversalTime();
                DateTime unRecordedPeriodEndDateUtc = lastCompletedMonth.AddMonths(1).ToUniversalTime();

                // One fetch for the whole span avoids a reader call per month; the loop below
                // filters this list in memory.
                var clientsForUnRecordedPeriod =
                    await this.proClientReader
                        .GetAllProClientsAsync(proAccountId, unRecordedPeriodStartDateUtc,
                            unRecordedPeriodEndDateUtc).ConfigureAwait(false);

                var sessionsForUnRecordedPeriod =
                    await this.proSessionReader.GetProSessionsForGivenPeriodAsync(proAccountId,
                        unRecordedPeriodStartDateUtc, unRecordedPeriodEndDateUtc).ConfigureAwait(false);

                // monthIndex starts at 1 because month 0 is the latest recorded month, which is
                // already stored or is the fixed start month.
                for (int monthIndex = 1; monthIndex <= numberOfMonthsTobeRecorded; monthIndex++)
                {
                    var monthToBeRecordedStartDate = latestMonthRecorded.AddMonths(monthIndex);
                    var monthToBeRecordedEndDate = monthToBeRecordedStartDate.AddMonths(1);

                    var monthToBeRecordedStartDateUtc = monthToBeRecordedStartDate.ToUniversalTime();
                    var monthToBeRecordedEndDateUtc = monthToBeRecordedEndDate.ToUniversalTime();

                    // Half-open month window on creation date. Where is lazy, so each Count()
                    // below runs the filter again over the whole span's list.
                    var clientsForCurrentMonth = clientsForUnRecordedPeriod.Where(c =>
                        c.EntityActivity.CreatedDate >= monthToBeRecordedStartDateUtc &&
                        c.EntityActivity.CreatedDate < monthToBeRecordedEndDateUtc);

                    // Sessions are assigned to a month by their StartDate alone.
                    var sessionsForCurrentMonth = sessionsForUnRecordedPeriod.Where(s =>
                        s.StartDate >= monthToBeRecordedStartDateUtc &&
                        s.StartDate < monthToBeRecordedEndDateUtc);
                    
                    // Per-product session counts for this month. A name missing from the
                    // dictionary means no session of that product, and the lookups below turn it
                    // into 0.
                    var currentMonthSessionCountsByType = GetProProductCountByType(sessionsForCurrentMonth, productDictionary);

                    int evoxScanCount =
                        currentMonthSessionCountsByType.ContainsKey(ProGenericProductNames.Evox) ? currentMonthSessionCountsByType[ProGenericProductNames.Evox] : 0;
                    int eliteScanCount =
                        currentMonthSessionCountsByType.ContainsKey(ProGenericProductNames.Elite) ? currentMonthSessionCountsByType[ProGenericProductNames.Elite] : 0;
                    int selectScanCount =
                        currentMonthSessionCountsByType.ContainsKey(ProGenericProductNames.Select) ? currentMonthSessionCountsByType[ProGenericProductNames.Select] : 0;
                    int balanceScanCount =
                        currentMonthSessionCountsByType.ContainsKey(ProGenericProductNames.Balance) ? currentMonthSessionCountsByType[ProGenericProductNames.Balance] : 0;
                    int compassScanCount =
                        currentMonthSessionCountsByType.ContainsKey(ProGenericProductNames.Compass) ? currentMonthSessionCountsByType[ProGenericProductNames.Compass] : 0;

                    // Writes this month's record and keeps the returned model, so the next month's
                    // totals add onto this month's. For example, a previous TotalScanCount of 40
                    // plus 5 sessions this month gives 45, and the following month adds to 45. The
                    // record id uses the month number of the month's start date.
                    latestAccountMonthlyScanCount = await this.accountMonthlyScanCountCommandHandler
                        .HandleAsync(
                            new AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest>(new AccountMonthlyScanCountIdentifier(
                                    ProgramTypes.Pro,
                                    proAccountId,
                                    monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString()),
                                new AccountMonthlyScanCountCreateRequest()
                                {
                                    ScanCount = sessionsForCurrentMonth.Count(),
                                    ClientCount = clientsForCurrentMonth.Count(),
                                    TotalScanCount = sessionsForCurrentMonth.Count() + (latestAccountMonthlyScanCount?.TotalScanCount ?? 0),
                                    TotalClientCount = clientsForCurrentMonth.Count() +
                                      (latestAccountMonthlyScanCount?.TotalClientCount ?? 0),
                                    
                                    EvoxScanCount = evoxScanCount,
                                    EliteScanCount = eliteScanCount,
                                    SelectScanCount = selectScanCount,
                                    BalanceScanCount = balanceScanCount,
                                    CompassScanCount = compassScanCount,
                                    
                                    TotalEvoxScanCount = evoxScanCount + (latestAccountMonthlyScanCount?.TotalEvoxScanCount ?? 0),
                                    TotalEliteScanCount = eliteScanCount + (latestAccountMonthlyScanCount?.TotalEliteScanCount ?? 0),
                                    TotalSelectScanCount = selectScanCount + (latestAccountMonthlyScanCount?.TotalSelectScanCount ?? 0),
                                    TotalBalanceScanCount = balanceScanCount + (latestAccountMonthlyScanCount?.TotalBalanceScanCount ?? 0),
                                    TotalCompassScanCount = compassScanCount + (latestAccountMonthlyScanCount?.TotalCompassScanCount ?? 0)
                                })).ConfigureAwait(false);
                    
                }
            }

            // Returns the run model saved with the stage's closing entry. RunAsync checks its
            // State.
            return await this.AddLogEntryAsync(identifier, runDate, "Completed Pro Account Monthly Scan Count Run")
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Picks the month after which counting resumes. Outside full mode it is the stored
        /// record's month. In full mode the record is kept only if at least one of its five
        /// per-product running totals is non-zero. Otherwise, or when there is no record, it
        /// returns the fixed start month, so every month is counted again. For example, a full run
        /// whose latest record has every product total at 0 restarts from the start month, even if
        /// that record's TotalScanCount is non-zero.
        /// </summary>
        private DateTime GetLatestAccountMonthyScanRecorded(bool full, AccountMonthlyScanCountModel latestAccountMonthlyScanCount)
        {
            if (latestAccountMonthlyScanCount != null)
            {
                if (!full)
                {
                    return latestAccountMonthlyScanCount.Id.GetDateFromMonthId();
                }

                if (latestAccountMonthlyScanCount.TotalEvoxScanCount != 0 ||
                    latestAccountMonthlyScanCount.TotalEliteScanCount != 0 ||
                    latestAccountMonthlyScanCount.TotalSelectScanCount != 0 ||
                    latestAccountMonthlyScanCount.TotalBalanceScanCount != 0 ||
                    latestAccountMonthlyScanCount.TotalCompassScanCount != 0)
                {
                    return latestAccountMonthlyScanCount.Id.GetDateFromMonthId();
                }

            }

            // Fixed start month. The first month any stage writes is the one after it.
            return new DateTime(2007, 12, 1);
        }

        /// <summary>
        /// Same rule as GetLatestAccountMonthyScanRecorded, applied to a program-wide month record.
        /// </summary>
        private DateTime GetLatestMonthyScanRecorded(bool full, MonthlyScanCountModel latestMonthlyScanCount)
        {
            if (latestMonthlyScanCount != null)
            {
                if (!full)
                {
                    return latestMonthlyScanCount.Id.GetDateFromMonthId();
                }

                if (latestMonthlyScanCount.TotalEvoxScanCount != 0 ||
                    latestMonthlyScanCount.TotalEliteScanCount != 0 ||
                    latestMonthlyScanCount.TotalSelectScanCount != 0 ||
                    latestMonthlyScanCount.TotalBalanceScanCount != 0 ||
                    latestMonthlyScanCount.TotalCompassScanCount != 0)
                {
                    return latestMonthlyScanCount.Id.GetDateFromMonthId();
                }
            }

            return new DateTime(2007, 12, 1);
        }

        /// <summary>
        /// The query handler reports a missing record as ObjectNotFoundException. Returning null
        /// lets the Pro per-account stage treat it as nothing recorded yet.
        /// </summary>
        private async Task<AccountMonthlyScanCountModel> GetLastMonthScanCountAsync(string proAccountId)
        {
            try
            {
                return await this.accountMonthlyScanCountQueryHandler.HandleAsync(
                    new AccountMonthlyScanCountGetLatestQuery { ProgramId = ProgramTypes.Pro, AccountId = proAccountId })
                    .ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds program-wide Pro month records by summing, for each month, the per-account
        /// records the previous stage wrote, paging through them with continuation tokens. It
        /// resumes after the latest program-wide record, or restarts from the start month in full
        /// mode. It carries running totals forward like the per-account stage and logs after every
        /// month, so a Completed state can stop it between months.
        /// </summary>
        private async Task<ScanCountRunModel> CalcuateProMonthlyCountsAsync(
            ScanCountRunIdentifier identifier, bool isFull)
        {
            var lastCompletedMonth = GetLastCompletedMonthStartDate();

            var runDate = DateTime.UtcNow;
            var model = await this.AddLogEntryAsync(identifier, runDate, "Started Pro Monthly Scan Count Run")
                .ConfigureAwait(false);

            var latestMonthlyScanCount = await this.monthlyScanCountQueryHandler
                .HandleAsync(
                    new MonthlyScanCountGetLatestQuery { ProgramId = ProgramTypes.Pro })
                .ConfigureAwait(false);

            // Full mode can choose the start month here even when per-account records were kept,
            // since each kind of record is judged on its own totals.
            var latestMonthRecorded = GetLatestMonthyScanRecorded(isFull, latestMonthlyScanCount);
            // Drops the stored record when the start month was chosen, so the first month written
            // carries only its own counts into its totals.
            if (latestMonthRecorded != latestMonthlyScanCount?.Id.GetDateFromMonthId())
                latestMonthlyScanCount = null;

            // When latestMonthRecorded already equals lastCompletedMonth this is 0; the loop
            // writes nothing and only the start and completion entries are logged.
            int numberOfMonthsTobeRecordedForMonthlyScans = ((lastCompletedMonth.Year - latestMonthRecorded.Year) * 12) +
                                                            (lastCompletedMonth.Month - latestMonthRecorded.Month);

            //Calculate account monthly scan counts
            for (int monthIndex = 1; monthIndex <= numberOfMonthsTobeRecordedForMonthlyScans; monthIndex++)
            {
                var monthToBeRecordedStartDate = latestMonthRecorded.AddMonths(monthIndex);

                // Sums reset for each month. A null token requests the first page.
                string continuationToken = null;
                int scanCount = 0;
                int clientCount = 0;
                int evoxScanCount = 0;
                int eliteScanCount = 0;
                int selectScanCount = 0;
                int balanceScanCount = 0;
                int compassScanCount = 0;

                PagedResult<MonthlyAccountScanCountModel> items;
                do
                {
                    items = await this.monthlyAccountScanCountQueryHandler.HandleAsync(
                            new MonthlyAccountScanCountGetAllQuery
                            {
                                ProgramId = ProgramTypes.Pro,
                                MonthId = monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString(),
                                PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                            }).ConfigureAwait(false);

                    // A page may have null or empty Items; the loop still follows its token.
                    if (items.Items != null && items.Items.Any())
                    {
                        foreach (var accountScanCountModel in items.Items)
                        {
                            scanCount += accountScanCountModel.ScanCount;
                            clientCount += accountScanCountModel.ClientCount;
                            evoxScanCount += accountScanCountModel.EvoxScanCount;
                            eliteScanCount += accountScanCountModel.EliteScanCount;
                            selectScanCount += accountScanCountModel.SelectScanCount;
                            balanceScanCount += accountScanCountModel.BalanceScanCount;
                            compassScanCount += accountScanCountModel.CompassScanCount;
                        }
                    }

                    // The do-while stops once a page has no continuation token. A month with no
                    // per-account records ends with every sum at 0 and still gets a record.
                    continuationToken = items.ContinuationToken;

                } while (items.ContinuationToken != null);

                // Written once per month, after all pages. The returned model feeds the next
                // month's running totals.
                latestMonthlyScanCount = await this.monthlyScanCountCommandHandler.HandleAsync(
                        new MonthlyScanCountCommand<MonthlyScanCountCreateRequest>(
                            new MonthlyScanCountIdentifier(ProgramTypes.Pro,
                                monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString()),
                            new MonthlyScanCountCreateRequest()
                            {
                                ScanCount = scanCount, 
                                ClientCount = clientCount, 
                                TotalScanCount = scanCount + (latestMonthlyScanCount?.TotalScanCount ?? 0),
                                TotalClientCount = clientCount + (latestMonthlyScanCount?.TotalClientCount ?? 0),
                                
                                EvoxScanCount = evoxScanCount,
                                EliteScanCount = eliteScanCount,
                                SelectScanCount = selectScanCount,
                                BalanceScanCount = balanceScanCount,
                                CompassScanCount = compassScanCount,
                                    
                                TotalEvoxScanCount = evoxScanCount + (latestMonthlyScanCount?.TotalEvoxScanCount ?? 0),
                                TotalEliteScanCount = eliteScanCount + (latestMonthlyScanCount?.TotalEliteScanCount ?? 0),
                                TotalSelectScanCount = selectScanCount + (latestMonthlyScanCount?.TotalSelectScanCount ?? 0),
                                TotalBalanceScanCount = balanceScanCount + (latestMonthlyScanCount?.TotalBalanceScanCount ?? 0),
                                TotalCompassScanCount = compassScanCount + (latestMonthlyScanCount?.TotalCompassScanCount ?? 0)
                            
                            })).ConfigureAwait(false);

                // The short date in the entry uses the current culture's "d" format.
                model = await AddLogEntryAsync(identifier, runDate,
                    $"Completed Pro Monthly Scan Count - {monthToBeRecordedStartDate:d}").ConfigureAwait(false);

                // Stops mid-stage when the saved run is Completed. Months already written stay
                // stored, and a later run resumes after them.
                if (model.State == RunStateEnum.Completed)
                    return model;
            }

            model = await AddLogEntryAsync(identifier, runDate, "Completed Pro Monthly Scan Count Run")
                .ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Uses the same month-splitting scheme as the Pro per-account stage, but for Compass
        /// accounts, with no full mode and no per-product counts. The latest-record lookup calls
        /// the query handler directly, and a null result means the account has no record yet.
        /// Sessions arrive as start dates only, which is enough for counting.
        /// </summary>
        private async Task<ScanCountRunModel> CalcuateCompassAccountMonthlyCountsAsync(ScanCountRunIdentifier identifier)
        {
            var runDate = DateTime.UtcNow;
            

            await this.AddLogEntryAsync(identifier, runDate, "Started Compass Account Monthly Scan Count Run")
                .ConfigureAwait(false);

            var compassAccountIds = await this.compassAccountReader.GetAllAccountsAsync().ConfigureAwait(false);
            
            var lastCompletedMonth = GetLastCompletedMonthStartDate();

            foreach (string compssAccountId in compassAccountIds)
            {
                var latestAccountMonthlyScanCount = await this.accountMonthlyScanCountQueryHandler.HandleAsync(
                        new AccountMonthlyScanCountGetLatestQuery { ProgramId = ProgramTypes.Compass, AccountId = compssAccountId })
                    .ConfigureAwait(false);

                // Defaults to the fixed start month, so an account with no record is counted from
                // the first month.
                DateTime latestMonthRecorded = new DateTime(2007, 12, 1);
                if (latestAccountMonthlyScanCount != null)
                {
                    latestMonthRecorded = latestAccountMonthlyScanCount.Id.GetDateFromMonthId();
                    // An account already up to date with the last completed month is skipped here.
                    // The check below also covers a stored month later than that.
                    if (latestMonthRecorded == lastCompletedMonth)
                        continue;
                }

                //completed month count recorded. no more months to record
                if (latestMonthRecorded >= lastCompletedMonth)
                    continue;

                // Same month distance as the Pro stage. For example, months 10 and 2 of
                // consecutive years give 4.
                int numberOfMonthsTobeRecorded = ((lastCompletedMonth.Year - latestMonthRecorded.Year) * 12) +
                                                 (lastCompletedMonth.Month - latestMonthRecorded.Month);

                DateTime unRecordedPeriodStartDateUtc = latestMonthRecorded.AddMonths(1).ToUniversalTime();
                DateTime unRecordedPeriodEndDateUtc = lastCompletedMonth.AddMonths(1).ToUniversalTime();

                var clientsForUnRecordedPeriod =
                    await this.compassClientReader
                        .GetAllCompassClientsAsync(compssAccountId, unRecordedPeriodStartDateUtc,
                            unRecordedPeriodEndDateUtc).ConfigureAwait(false);

                // Only start dates are fetched, and each one counts as one scan in its month.
                var sessionsForUnRecordedPeriod =
                    await this.compassSessionReader.GetAllCompassSessionStartDatesAsync(compssAccountId,
                        unRecordedPeriodStartDateUtc, unRecordedPeriodEndDateUtc).ConfigureAwait(false);

                for (int monthIndex = 1; monthIndex <= numberOfMonthsTobeRecorded; monthIndex++)
                {
                    var monthToBeRecordedStartDate = latestMonthRecorded.AddMonths(monthIndex);

                    var monthToBeRecordedStartDateUtc = monthToBeRecordedStartDate.ToUniversalTime();

                    var monthToBeRecordedEndDate = monthToBeRecordedStartDate.AddMonths(1);
                    var monthToBeRecordedEndDateUtc = monthToBeRecordedEndDate.ToUniversalTime();

                    var clientsForCurrentMonth = clientsForUnRecordedPeriod.Where(c =>
                        c.EntityActivity.CreatedDate >= monthToBeRecordedStartDateUtc &&
                        c.EntityActivity.CreatedDate < monthToBeRecordedEndDateUtc);

                    // Half-open window on the session start date, matching the client filter
                    // above.
                    var sessionsForCurrentMonth = sessionsForUnRecordedPeriod.Where(d =>
                        d.DateTime >= monthToBeRecordedStartDateUtc && d.DateTime < monthToBeRecordedEndDateUtc);

                    // Only scan and client counts and their running totals are set here. The
                    // per-product fields of the request are not assigned.
                    latestAccountMonthlyScanCount = await this.accountMonthlyScanCountCommandHandler
                        .HandleAsync(
                            new AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest>(new AccountMonthlyScanCountIdentifier(
                                    ProgramTypes.Compass,
                                    compssAccountId,
                                    monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString()),
                                new AccountMonthlyScanCountCreateRequest()
                                {
                                    ScanCount = sessionsForCurrentMonth.Count(),
                                    ClientCount = clientsForCurrentMonth.Count(),
                                    TotalScanCount = sessionsForCurrentMonth.Count() + (latestAccountMonthlyScanCount?.TotalScanCount ?? 0),
                                    TotalClientCount = clientsForCurrentMonth.Count() +
                                      (latestAccountMonthlyScanCount?.TotalClientCount ?? 0)
                                })).ConfigureAwait(false);

                    
                }
            }

            return await this.AddLogEntryAsync(identifier, runDate, "Completed Compass Account Monthly Scan Count Run")
                .ConfigureAwait(false);
        }

        /// <summary>
        /// First day of the month before today's month, from the local clock. Any day in month 1
        /// gives the first day of month 12 of the previous year, because AddMonths rolls the year
        /// back. Unlike the other helpers, this one is public.
        /// </summary>
        public DateTime GetLastCompletedMonthStartDate()
        {
            var now = DateTime.Today;
            var currentMonthStartDate = new DateTime(now.Year, now.Month, 1);
            return currentMonthStartDate.AddMonths(-1);
        }

        /// <summary>
        /// Sums the Compass per-account records into program-wide month records. It pages the same
        /// way as the Pro monthly stage but keeps only scan and client counts, and it always
        /// resumes after the latest stored month or the fixed start month.
        /// </summary>
        private async Task<ScanCountRunModel> CalcuateCompassMonthlyCountsAsync(ScanCountRunIdentifier identifier)
        {
            var lastCompletedMonth = GetLastCompletedMonthStartDate();

            var runDate = DateTime.UtcNow;

            var model = await this.AddLogEntryAsync(identifier, runDate, "Started Compass Monthly Scan Count Run")
                .ConfigureAwait(false);

            var latestMonthlyScanCount = await this.monthlyScanCountQueryHandler
                .HandleAsync(
                    new MonthlyScanCountGetLatestQuery { ProgramId = ProgramTypes.Compass })
                .ConfigureAwait(false);

            // With no record the start month is used, so the first month written has totals equal
            // to its own counts.
            var latestMonthRecorded = latestMonthlyScanCount?.Id.GetDateFromMonthId() ?? new DateTime(2007, 12, 1);

            int numberOfMonthsTobeRecorded = ((lastCompletedMonth.Year - latestMonthRecorded.Year) * 12) +
                                             (lastCompletedMonth.Month - latestMonthRecorded.Month);

            for (int monthIndex = 1; monthIndex <= numberOfMonthsTobeRecorded; monthIndex++)
            {
                var monthToBeRecordedStartDate = latestMonthRecorded.AddMonths(monthIndex);
                // Token and sums reset for each month, and a null token requests the first page.
                string continuationToken = null;
                int scanCount = 0;
                int clientCount = 0;

                PagedResult<MonthlyAccountScanCountModel> items;
                do
                {
                    items = await this.monthlyAccountScanCountQueryHandler.HandleAsync(
                            new MonthlyAccountScanCountGetAllQuery
                            {
                                ProgramId = ProgramTypes.Compass,
                                MonthId = monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString(),
                                PageParameters = new PageParametersModel { ContinuationToken = continuationToken }
                            }).ConfigureAwait(false);

                    // Empty or null pages are skipped, but their token is still followed.
                    if (items.Items != null && items.Items.Any())
                    {
                        foreach (var accountScanCountModel in items.Items)
                        {
                            scanCount += accountScanCountModel.ScanCount;
                            clientCount += accountScanCountModel.ClientCount;
                        }
                    }

                    continuationToken = items.ContinuationToken;

                } while (items.ContinuationToken != null);

                // One record per month after all pages, chained through latestMonthlyScanCount for
                // the running totals.
                latestMonthlyScanCount = await this.monthlyScanCountCommandHandler.HandleAsync(
                        new MonthlyScanCountCommand<MonthlyScanCountCreateRequest>(
                            new MonthlyScanCountIdentifier(ProgramTypes.Compass,
                                monthToBeRecordedStartDate.GetMonthNumberSince2008().ToString()),
                            new MonthlyScanCountCreateRequest()
                            {
                                ScanCount = scanCount, ClientCount = clientCount, 
                                TotalScanCount = scanCount + (latestMonthlyScanCount?.TotalScanCount ?? 0),
                                TotalClientCount = clientCount + (latestMonthlyScanCount?.TotalClientCount ?? 0)
                            })).ConfigureAwait(false);

                model = await this.AddLogEntryAsync(identifier, runDate,
                    $"Completed Compass Monthly Scan Count - {monthToBeRecordedStartDate:d}").ConfigureAwait(false);

                // As in the Pro monthly stage, a Completed run stops after the current month's
                // record is saved.
                if (model.State == RunStateEnum.Completed)
                    return model;
            }

            model = await AddLogEntryAsync(identifier, runDate, "Completed Compass Monthly Scan Count Run")
                .ConfigureAwait(false);
            return model;

        }

        /// <summary>
        /// Appends one log entry to the stored run, saves it and returns the saved model. Duration
        /// is measured from the stage's start time, not from the previous entry, so entries within
        /// one stage show growing elapsed times. The aggregate is loaded again for every entry, so
        /// the State in the returned model reflects the stored run as it was reloaded.
        /// </summary>
        private async Task<ScanCountRunModel> AddLogEntryAsync(ScanCountRunIdentifier identifier, DateTime runDate, string description)
        {
            var duration = DateTime.UtcNow - runDate;

            var aggregateWithMetadata =
                await this.scanCountRunRepository.LoadAsync(identifier).ConfigureAwait(false);

            // The entry's RunDate is the stage start, shared by every entry of that stage.
            aggregateWithMetadata.Aggregate.Apply(new ScanCountRunAddLogEntryRequest
            {
                LogEntry = new ScanCountRunLogEntryModel
                {
                    Description = description,
                    Duration = duration,
                    RunDate = runDate
                }
            });

            return await this.scanCountRunRepository.UpdateAsync(aggregateWithMetadata, runDate: null).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts sessions per generic product name. A session adds 1 to every generic name of its
        /// product, and a session whose ProductId is missing from the dictionary adds nothing. For
        /// example, two sessions of a product mapped to names A and B plus one session of an
        /// unmapped product give A=2 and B=2, while the month's ScanCount is still 3.
        /// </summary>
        private Dictionary<string, int> GetProProductCountByType(IEnumerable<SessionResponse> sessions, Dictionary<string,ProductWithGenericProductName> productDictionary)
        {
            // Shortcut for no sessions. The loop below would produce the same empty dictionary.
            if (!sessions.Any())
                return new Dictionary<string, int>();

            var result = new Dictionary<string, int>();

            foreach (var session in sessions)
            {
                // Sessions of unmapped products are left out of every per-product count.
                if (productDictionary.ContainsKey(session.ProductId))
                {
                    foreach (var product in productDictionary[session.ProductId].GenericProductNames)
                    {
                        if (result.ContainsKey(product))
                        {
                            result[product]+=1;
                        }
                        else
                        {
                            // The first session of a name starts its count at 1. Later sessions of
                            // the same name increment it.
                            result.Add(product, 1);
                        }
                    }
                }
            }

            return result;
        }
    }
}
