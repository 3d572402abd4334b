using Bratalor.Central.Cloud.Domain.Currency.Queries;
using Bratalor.Central.WebClient.Infrastructure.Currency;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterAccountMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterScanCountRun;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Backend.Tests;

/// <summary>
/// The web clients of 004 against the host: each sends its calls over HTTP and reads back the models, the paged
/// results and the files; a failure comes back as the domain exception.
/// </summary>
[Collection("host")]
public class CentralWebClientTests
{
    private static readonly string[] Assemblies = { "Bratalor.Central.Cloud.Domain" };
    private readonly HttpClient http;

    public CentralWebClientTests(HostFixture host)
    {
        http = host.Client;
    }

    [Fact]
    public async Task ListsTheCurrencies()
    {
        var currencies = new CurrencyWebClient(http, Assemblies);

        var all = await currencies.HandleAsync(new CurrencyGetAllQuery(), default);

        Assert.Contains(all, c => c.Id == "USD" && c.Default);
        Assert.Equal(all.Select(c => c.Id), (await currencies.HandleAsync(new CurrencyGetAllFromCacheQuery())).Select(c => c.Id));
    }

    [Fact]
    public async Task RunsAScanCountAndReadsTheCountsBack()
    {
        var runs = new SessionCounterScanCountRunWebClient(http, Assemblies);
        var run = await runs.HandleAsync(new ScanCountRunCommand<ScanCountRunCreateRequest>(new ScanCountRunIdentifier(), new ScanCountRunCreateRequest(), null));
        for (var wait = 0; wait < 600 && run.State is not (RunStateEnum.Completed or RunStateEnum.Faulted); wait++)
        {
            await Task.Delay(100);
            run = await runs.HandleAsync(new ScanCountRunGetByIdQuery { Id = run.Id });
        }

        Assert.Equal(RunStateEnum.Completed, run.State);
        Assert.Contains((await runs.HandleAsync(new ScanCountRunGetAllQuery())).Items, r => r.Id == run.Id);
        var idle = await runs.HandleAsync(new ScanCountRunCommand<ScanCountRunCreateRequest>(new ScanCountRunIdentifier(), new ScanCountRunCreateRequest { Enqueue = false }, null));
        Assert.Equal(RunStateEnum.Cancelled, (await runs.HandleAsync(new ScanCountRunCommand<RunCancelRequest>(new ScanCountRunIdentifier(idle.Id), new RunCancelRequest(), null))).State);

        // Month ids count from January 2008: January 2024 is 193 (Backend/Data/pro.json).
        var monthly = new SessionCounterMonthlyScanCountWebClient(http, Assemblies);
        Assert.Equal(3, (await monthly.HandleAsync(new MonthlyScanCountGetByIdQuery { ProgramId = "pro", Id = "193" })).ScanCount);
        Assert.Equal(new[] { "194", "193" }, (await monthly.HandleAsync(new MonthlyScanCountGetAllWithDateFiltersQuery { ProgramId = "pro", StartMonthStartDate = new DateTime(2024, 1, 1), EndMonthStartDate = new DateTime(2024, 2, 1) })).Select(m => m.Id));
        var accounts = new SessionCounterAccountMonthlyScanCountWebClient(http, Assemblies);
        Assert.Equal(3, (await accounts.HandleAsync(new AccountMonthlyScanCountGetByIdQuery { ProgramId = "pro", AccountId = "c1", Id = "193" })).ScanCount);
        var file = await accounts.HandleAsync(new AccountMonthlyScanCountGetExcelFileQuery { ProgramId = "pro", AccountId = "c1" });
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(file, 0, 2));
    }

    [Fact]
    public async Task ErrorsComeBackAsTheDomainExceptions()
    {
        var runs = new SessionCounterScanCountRunWebClient(http, Assemblies);
        var monthly = new SessionCounterMonthlyScanCountWebClient(http, Assemblies);

        await Assert.ThrowsAsync<ObjectNotFoundException>(() => runs.HandleAsync(new ScanCountRunGetByIdQuery { Id = "999" }));
        await Assert.ThrowsAsync<ObjectNotFoundException>(() => runs.HandleAsync(new ScanCountRunCommand<RunCancelRequest>(new ScanCountRunIdentifier("999"), new RunCancelRequest(), null)));
        await Assert.ThrowsAnyAsync<ArgumentException>(() => monthly.HandleAsync(new MonthlyScanCountGetByIdQuery { Id = "193" }));
    }
}
