/*
 * Turns raw clinic data into monthly scan and client counts in two layers of records: one row per
 * clinic and month, and one per system and month, each carrying running totals. Progress lives in
 * those records rather than in the run, because each step resumes after the latest row it finds.
 * The create step only fixes LastCompletedMonth into the run input, and process requests carry it
 * back or recompute it when it is left at its default. The months step reads the clinic rows, so a
 * month should be summed only after its clinics are recorded. Once its system row exists, that
 * month is not summed again.
 */
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;

/// <summary>
/// Counts scans and clients of the Compass and Pro clinics month by month, through the session counter's handlers:
/// first each clinic's months after its latest recorded one up to the last completed month (process clinics), then
/// each month's sum over the clinics (process months). A step without a SystemId runs for every system.
/// </summary>
public class ScanCountOrchestrationCommandHandler : IScanCountOrchestrationCommandHandler
{
    /// <summary>
    /// Compass is processed before Pro when both run.
    /// </summary>
    private static readonly string[] Systems = { ProgramTypes.Compass, ProgramTypes.Pro };
    /// <summary>
    /// Means no month is recorded yet: adding one month to it gives the first month counted for a
    /// clinic or system that has no earlier row.
    /// </summary>
    private static readonly DateTime BeforeFirstMonth = new DateTime(2007, 12, 1);

    private readonly IScanCountOrchestrationRepository repository;
    /// <summary>
    /// Readers of raw clinic data: the account readers list clinic ids, and the client and session
    /// readers return the dates counted per month.
    /// </summary>
    private readonly IScanCountOrchestrationCompassAccountReader compassAccountReader;
    private readonly IProAccountReader proAccountReader;
    private readonly ICompassClientReader compassClientReader;
    private readonly ICompassSessionReader compassSessionReader;
    private readonly IProClientReader proClientReader;
    private readonly IProSessionReader proSessionReader;
    /// <summary>
    /// Handlers over the per-clinic monthly rows and the per-system monthly rows. The
    /// MonthlyAccountScanCount query lists the clinic rows for one month.
    /// </summary>
    private readonly IAccountMonthlyScanCountCommandHandler accountMonthlyScanCountCommandHandler;
    private readonly IAccountMonthlyScanCountQueryHandler accountMonthlyScanCountQueryHandler;
    private readonly IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler;
    private readonly IMonthlyScanCountCommandHandler monthlyScanCountCommandHandler;
    private readonly IMonthlyScanCountQueryHandler monthlyScanCountQueryHandler;

    public ScanCountOrchestrationCommandHandler(IScanCountOrchestrationRepository repository, IScanCountOrchestrationCompassAccountReader compassAccountReader,
        IProAccountReader proAccountReader, ICompassClientReader compassClientReader, ICompassSessionReader compassSessionReader, IProClientReader proClientReader,
        IProSessionReader proSessionReader, IAccountMonthlyScanCountCommandHandler accountMonthlyScanCountCommandHandler,
        IAccountMonthlyScanCountQueryHandler accountMonthlyScanCountQueryHandler, IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler,
        IMonthlyScanCountCommandHandler monthlyScanCountCommandHandler, IMonthlyScanCountQueryHandler monthlyScanCountQueryHandler)
    {
        this.repository = repository;
        this.compassAccountReader = compassAccountReader;
        this.proAccountReader = proAccountReader;
        this.compassClientReader = compassClientReader;
        this.compassSessionReader = compassSessionReader;
        this.proClientReader = proClientReader;
        this.proSessionReader = proSessionReader;
        this.accountMonthlyScanCountCommandHandler = accountMonthlyScanCountCommandHandler;
        this.accountMonthlyScanCountQueryHandler = accountMonthlyScanCountQueryHandler;
        this.monthlyAccountScanCountQueryHandler = monthlyAccountScanCountQueryHandler;
        this.monthlyScanCountCommandHandler = monthlyScanCountCommandHandler;
        this.monthlyScanCountQueryHandler = monthlyScanCountQueryHandler;
    }

    /// <summary>The run counts up to the last completed month: the month before the current one.</summary>
    public Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationCreateRequest<ScanCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        // DateTime.Today is local time, so the month boundary follows the machine's local date.
        // Any day in a month gives an input of the first day of the previous month.
        var today = DateTime.Today;
        var input = new ScanCountOrchestrationInputModel { LastCompletedMonth = new DateTime(today.Year, today.Month, 1).AddMonths(-1) };
        return repository.CreateAsync(input, cancellationToken);
    }

    public Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default) =>
        repository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken);

    public Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
        repository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken);

    /// <summary>
    /// Counts the given clinics, or else the next page of the system's clinics (its ContinuationToken says where).
    /// </summary>
    public async Task<ScanCountOrchestrationProcessClinicsResultModel> HandleAsync(ScanCountOrchestrationCommand<ScanCountOrchestrationProcessClinicsRequest> command, CancellationToken cancellationToken = default)
    {
        // A missing request fails at once.
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        // A default LastCompletedMonth is recomputed from today, so a request built without one
        // still stops at the month before the current one.
        var lastCompletedMonth = request.LastCompletedMonth == default ? LastCompletedMonth() : request.LastCompletedMonth;
        // The result's SystemId echoes the request and stays null when both systems ran.
        var result = new ScanCountOrchestrationProcessClinicsResultModel { SystemId = request.SystemId };
        foreach (var system in request.SystemId == null ? Systems : new[] { request.SystemId })
        {
            // Given clinic ids are used for the first pass only. Each system starts with its own
            // copy of the list and with the request's token.
            var clinicIds = request.ClinicIds?.ToList();
            var continuationToken = request.ContinuationToken;
            do
            {
                // A page is fetched when no ids were given, or after the given ids are done.
                if (clinicIds == null)
                {
                    (clinicIds, continuationToken) = await ClinicPageAsync(system, continuationToken).ConfigureAwait(false);
                }

                foreach (var clinicId in clinicIds)
                {
                    // Each clinic adds the number of months it recorded, which is zero when it was
                    // already up to date.
                    result.CompletedClinicMonths += await ProcessClinicAsync(system, clinicId, lastCompletedMonth).ConfigureAwait(false);
                    result.CompletedClinics++;
                }

                // Clearing the list makes the next pass fetch a page from the token.
                clinicIds = null;
            }
            while (request.SystemId == null && continuationToken != null);

            // With a SystemId the loop ends after one page and returns the token for the caller to
            // continue. Without one, it follows pages until the token is null, so the result's
            // token ends up null.
            result.ContinuationToken = continuationToken;
        }

        return result;
    }

    /// <summary>Sums the next unrecorded month over the system's clinics; HasMore while months remain.</summary>
    public async Task<ScanCountOrchestrationProcessMonthsResultModel> HandleAsync(ScanCountOrchestrationCommand<ScanCountOrchestrationProcessMonthsRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        var lastCompletedMonth = request.LastCompletedMonth == default ? LastCompletedMonth() : request.LastCompletedMonth;
        var result = new ScanCountOrchestrationProcessMonthsResultModel { SystemId = request.SystemId };
        foreach (var system in request.SystemId == null ? Systems : new[] { request.SystemId })
        {
            // The latest system row both picks the month to sum and supplies the running totals to
            // add to.
            var latest = await monthlyScanCountQueryHandler.HandleAsync(new MonthlyScanCountGetLatestQuery { ProgramId = system }).ConfigureAwait(false);
            // Only one month per system is handled per call: the month after the latest row, or
            // the first month when no row exists.
            var month = (latest?.Id.GetDateFromMonthId() ?? BeforeFirstMonth).AddMonths(1);
            // A system already summed through LastCompletedMonth records nothing and leaves
            // HasMore unchanged.
            if (month > lastCompletedMonth)
            {
                continue;
            }

            var monthId = month.GetMonthNumberSince2008().ToString();
            // All clinic rows for the month are read, across every page, before summing.
            var counts = new List<MonthlyAccountScanCountModel>();
            string continuationToken = null;
            do
            {
                var page = await monthlyAccountScanCountQueryHandler.HandleAsync(new MonthlyAccountScanCountGetAllQuery
                {
                    ProgramId = system,
                    MonthId = monthId,
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
                }).ConfigureAwait(false);
                counts.AddRange(page.Items ?? Enumerable.Empty<MonthlyAccountScanCountModel>());
                continuationToken = page.ContinuationToken;
            }
            while (continuationToken != null);

            // For example, clinic rows of 10 and 30 scans give ScanCount 40. With a previous
            // TotalScanCount of 500, the new total is 540.
            int scanCount = counts.Sum(c => c.ScanCount), clientCount = counts.Sum(c => c.ClientCount);
            await monthlyScanCountCommandHandler.HandleAsync(new MonthlyScanCountCommand<MonthlyScanCountCreateRequest>(
                new MonthlyScanCountIdentifier(system, monthId),
                new MonthlyScanCountCreateRequest
                {
                    ScanCount = scanCount,
                    ClientCount = clientCount,
                    TotalScanCount = scanCount + (latest?.TotalScanCount ?? 0),
                    TotalClientCount = clientCount + (latest?.TotalClientCount ?? 0),
                })).ConfigureAwait(false);
            result.CompletedMonths++;
            // HasMore is set when any system has months left after the one just summed. Summing
            // the month two before LastCompletedMonth leaves two more calls to make.
            result.HasMore |= month < lastCompletedMonth;
        }

        return result;
    }

    /// <summary>
    /// Returns one page of clinic ids with the token for the next page. Compass pages through its
    /// reader, Pro returns all clinic ids at once with a null token, and any other system throws.
    /// </summary>
    private async Task<(List<string> Ids, string ContinuationToken)> ClinicPageAsync(string system, string continuationToken)
    {
        if (system == ProgramTypes.Compass)
        {
            var page = await compassAccountReader.GetAllAccountIdsAsync(continuationToken).ConfigureAwait(false);
            return (page.Items.ToList(), page.ContinuationToken);
        }

        if (system == ProgramTypes.Pro)
        {
            return ((await proAccountReader.GetAllClinicIdsAsync().ConfigureAwait(false)).ToList(), null);
        }

        throw new ArgumentException($"{system} is not a system with scan counts.", nameof(ScanCountOrchestrationProcessClinicsRequest.SystemId));
    }

    /// <summary>Records each month of the clinic after its latest recorded one; the number of months recorded.</summary>
    private async Task<int> ProcessClinicAsync(string system, string clinicId, DateTime lastCompletedMonth)
    {
        // The clinic's latest row marks where counting resumes and holds the totals that the new
        // rows add to.
        var latest = await accountMonthlyScanCountQueryHandler.HandleAsync(new AccountMonthlyScanCountGetLatestQuery { ProgramId = system, AccountId = clinicId }).ConfigureAwait(false);
        var latestMonth = latest?.Id.GetDateFromMonthId() ?? BeforeFirstMonth;
        // A clinic already recorded through LastCompletedMonth is left as it is and counts zero
        // months.
        if (latestMonth >= lastCompletedMonth)
        {
            return 0;
        }

        // One read per reader covers every missing month, from the start of the first unrecorded
        // month to the start of the month after LastCompletedMonth. ToUniversalTime treats these
        // unspecified-kind dates as local time when converting.
        DateTime start = latestMonth.AddMonths(1).ToUniversalTime(), end = lastCompletedMonth.AddMonths(1).ToUniversalTime();
        List<DateTimeOffset?> clientDates, sessionDates;
        // Only the Compass name picks the Compass readers, and any other system uses the Pro
        // readers.
        if (system == ProgramTypes.Compass)
        {
            // Clients are counted by creation date, and a null date matches no month.
            clientDates = (await compassClientReader.GetAllCompassClientsAsync(clinicId, start, end).ConfigureAwait(false)).Select(c => c.EntityActivity.CreatedDate).ToList();
            sessionDates = (await compassSessionReader.GetAllCompassSessionStartDatesAsync(clinicId, start, end).ConfigureAwait(false)).Select(d => (DateTimeOffset?)d).ToList();
        }
        else
        {
            clientDates = (await proClientReader.GetAllProClientsAsync(clinicId, start, end).ConfigureAwait(false)).Select(c => c.EntityActivity.CreatedDate).ToList();
            // Pro session start dates are marked as UTC as they stand, without conversion, before
            // they are compared with the month bounds.
            sessionDates = (await proSessionReader.GetProSessionsForGivenPeriodAsync(clinicId, start, end).ConfigureAwait(false)).Select(s => (DateTimeOffset?)new DateTimeOffset(DateTime.SpecifyKind(s.StartDate, DateTimeKind.Utc))).ToList();
        }

        var months = 0;
        // For example, a latest row three months before LastCompletedMonth gives three iterations,
        // one per missing month, and a return of 3.
        for (var month = latestMonth.AddMonths(1); month <= lastCompletedMonth; month = month.AddMonths(1))
        {
            // The bounds are half-open, so a date exactly at a month start counts in that month
            // only.
            DateTime from = month.ToUniversalTime(), to = month.AddMonths(1).ToUniversalTime();
            // Counts come from the lists loaded once above, and a null client date compares false
            // and is not counted.
            int scans = sessionDates.Count(d => d >= from && d < to), clients = clientDates.Count(d => d >= from && d < to);
            // Each new row becomes latest, so the next month's totals build on it. Scans of 5 and
            // then 7 on a previous total of 100 give totals of 105 and 112.
            latest = await accountMonthlyScanCountCommandHandler.HandleAsync(new AccountMonthlyScanCountCommand<AccountMonthlyScanCountCreateRequest>(
                new AccountMonthlyScanCountIdentifier(system, clinicId, month.GetMonthNumberSince2008().ToString()),
                new AccountMonthlyScanCountCreateRequest
                {
                    ScanCount = scans,
                    ClientCount = clients,
                    TotalScanCount = scans + (latest?.TotalScanCount ?? 0),
                    TotalClientCount = clients + (latest?.TotalClientCount ?? 0),
                })).ConfigureAwait(false);
            months++;
        }

        return months;
    }

    /// <summary>
    /// Applies the same rule as the create step, for process requests that carry no
    /// LastCompletedMonth.
    /// </summary>
    private static DateTime LastCompletedMonth() => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
}
