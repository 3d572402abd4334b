/*
 * Drives the typed web clients against the host instead of posting raw JSON. Each test builds its
 * clients over the shared HttpClient and the assembly list, sends domain commands and queries, and
 * checks the models, paged results, files and exceptions that come back. Commands take an
 * identifier (an id plus an optional ETag), a request and a user, and a change sends the ETag from
 * the answer before it. One test signs in through a separate HttpClient to send a bearer token,
 * and another polls a run until it ends.
 */
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using Bratalor.Central.Cloud.Domain.Currency.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.User.Models;
using Bratalor.Central.WebClient.Domain.Administrator.Queries;
using Bratalor.Central.WebClient.Domain.User.Queries;
using Bratalor.Central.WebClient.Infrastructure.Administrator;
using Bratalor.Central.WebClient.Infrastructure.Agreement;
using Bratalor.Central.WebClient.Infrastructure.Country;
using Bratalor.Central.WebClient.Infrastructure.Currency;
using Bratalor.Central.WebClient.Infrastructure.CustomerMetric;
using Bratalor.Central.WebClient.Infrastructure.EmailTemplate;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterAccountMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterMonthlyScanCount;
using Bratalor.Central.WebClient.Infrastructure.SessionCounterScanCountRun;
using Bratalor.Central.WebClient.Infrastructure.Subdivision;
using Bratalor.Central.WebClient.Infrastructure.User;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands;
using Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;
using Bratalor.SessionCounter.Domain.ScanCountRun.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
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
    /// <summary>
    /// Passed to every web client built here, together with the HttpClient.
    /// </summary>
    private static readonly string[] Assemblies = { "Bratalor.Central.Cloud.Domain" };
    private readonly HttpClient http;
    private readonly HostFixture host;

    public CentralWebClientTests(HostFixture host)
    {
        // Shared by every client in the class. The sign-in test copies only its BaseAddress into a
        // new client, so its bearer header never lands on this one.
        http = host.Client;
        this.host = host;
    }

    /// <summary>
    /// Builds an agreement command with no user. eTag stays null for an add and takes the previous
    /// answer's ETag for a change.
    /// </summary>
    private static AgreementCommand<T> Agreement<T>(string id, T request, string eTag = null) where T : IAgreementRequest =>
        new(new AgreementIdentifier(id, eTag), request, null);

    /// <summary>
    /// Every field is filled so the add is valid. The error test passes an empty name to make it
    /// invalid.
    /// </summary>
    private static AgreementAddRequest Terms(string name = "Terms") => new() { Name = name, DocumentVersion = "1", Body = "b" };

    [Fact]
    public async Task CreatesChangesAndReadsBackAnAgreement()
    {
        var agreements = new AgreementWebClient(http, Assemblies);
        // The add's answer holds the ETag that the change must send.
        var created = await agreements.HandleAsync(Agreement("wc1", Terms()), default);
        await agreements.HandleAsync(Agreement("wc1", new AgreementChangeRequest { Name = "Terms 2", DocumentVersion = "2", Body = "c" }, created.ETag), default);

        var read = await agreements.HandleAsync(new AgreementGetByIdQuery { Id = "wc1" }, default);

        // The read returns the changed name and version, so the change was stored and not merely
        // accepted.
        Assert.Equal(("Terms 2", "2"), (read.Name, read.DocumentVersion));
    }

    [Fact]
    public async Task ListsPageByPageWithTheContinuationToken()
    {
        var agreements = new AgreementWebClient(http, Assemblies);
        await agreements.HandleAsync(Agreement("wcp1", Terms()), default);
        await agreements.HandleAsync(Agreement("wcp2", Terms()), default);

        // MaxItemCount 1 over two ids forces a second page, and the first answer's token asks for
        // the rest.
        var first = await agreements.HandleAsync(new AgreementGetAllQuery { Ids = new[] { "wcp1", "wcp2" }, PageParameters = new PageParametersModel { MaxItemCount = 1 } }, default);
        var second = await agreements.HandleAsync(new AgreementGetAllQuery { Ids = new[] { "wcp1", "wcp2" }, PageParameters = new PageParametersModel { MaxItemCount = 1, ContinuationToken = first.ContinuationToken } }, default);

        Assert.NotNull(first.ContinuationToken);
        // The ids are sorted before comparing, so the test does not depend on which page held
        // which agreement.
        Assert.Equal(new[] { "wcp1", "wcp2" }, first.Items.Concat(second.Items).Select(a => a.Id).OrderBy(i => i));
    }

    [Fact]
    public async Task FillsAnEmailTemplateAndKeepsCustomerMetrics()
    {
        var templates = new EmailTemplateWebClient(http, Assemblies);
        await templates.HandleAsync(new EmailTemplateCommand<EmailTemplateAddRequest>(new EmailTemplateIdentifier("wcwelcome"), new EmailTemplateAddRequest { Subject = "Hi {{Name}}", Body = "Dear {{Name}}" }), default);
        // Placeholders in double braces take the dictionary's values. With Name = Ann, Hi {{Name}}
        // becomes Hi Ann.
        var filled = await templates.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(new EmailTemplateIdentifier("wcwelcome"), new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = new() { ["Name"] = "Ann" } }), default);
        // The filled body also comes back wrapped in html and body elements, while the subject
        // does not.
        Assert.Equal(("Hi Ann", "<html><body>Dear Ann</body></html>"), (filled.Subject, filled.Body));

        var metrics = new CustomerMetricWebClient(http, Assemblies);
        var lucid = new CustomerMetricSoftwareProductMetricsModel { ScanCount = 4, FirstScanDate = new DateTime(2024, 1, 5), LastScanDate = new DateTime(2024, 2, 1) };
        // The add returns the ETag that the LucidMetrics change must carry.
        var added = await metrics.HandleAsync(new CustomerMetricCommand<CustomerMetricAddRequest>(new CustomerMetricIdentifier("wcmetric"), new CustomerMetricAddRequest(), null));
        await metrics.HandleAsync(new CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest>(new CustomerMetricIdentifier("wcmetric", added.ETag), new CustomerMetricChangeLucidMetricsRequest { LucidMetrics = lucid }, null));
        // The ScanCount of 4 set by the change reads back, so the metrics were kept.
        Assert.Equal(4, (await metrics.HandleAsync(new CustomerMetricGetByIdQuery { Id = "wcmetric" })).LucidMetrics.ScanCount);
    }

    [Fact]
    public async Task ReadsTheSubdivisionsOfACountry()
    {
        var subdivisions = new SubdivisionWebClient(http, Assemblies);

        // Subdivisions are looked up within a country, so the get by id needs CountryId as well as
        // Id.
        Assert.Contains(await subdivisions.HandleAsync(new SubdivisionGetAllQuery { CountryId = "CA" }), s => s.Id == "BC");
        Assert.Equal("British Columbia", (await subdivisions.HandleAsync(new SubdivisionGetByIdQuery { CountryId = "CA", Id = "BC" })).Name);
    }

    [Fact]
    public async Task ReadsTheCountries()
    {
        var countries = new CountryWebClient(http, Assemblies);

        // Countries come back with id and name. CA is Canada, the same country the subdivision
        // test uses.
        Assert.Contains(await countries.HandleAsync(new CountryGetAllQuery()), c => c.Id == "CA" && c.Name == "Canada");
        Assert.Equal("Germany", (await countries.HandleAsync(new CountryGetByIdQuery { Id = "DE" })).Name);
    }

    [Fact]
    public async Task ListsEveryCentralUserRole()
    {
        var roles = await new UserWebClient(http, Assemblies).HandleAsync(new UserGetAllUserRolesQuery());

        // Assert.Equal compares the two sequences item by item, so the roles must come back in the
        // enum's declaration order.
        Assert.Equal(Enum.GetValues<CentralUserRoleEnum>(), roles);
    }

    /// <summary>
    /// The sign-in token of UserLoginRequest comes with the request as the Authorization header: the administrator of
    /// that user comes back; a signed-in user who is no administrator is not found.
    /// </summary>
    [Fact]
    public async Task ReadsTheAdministratorOfTheSignedInUser()
    {
        // Sets a known password for the user, signs in with it, and returns a client whose bearer
        // token is that sign-in's AccessToken.
        async Task<AdministratorWebClient> SignedInAsync(string userId, string email)
        {
            await host.CentralCommandAsync("User/UserChangePasswordRequest", new { Id = userId }, new { Password = "Secret-123x" });
            var login = await host.CentralCommandAsync("User/UserLoginRequest", new { }, new { UserName = email, Password = "Secret-123x" });
            // A new HttpClient with the same BaseAddress keeps the Authorization header off the
            // shared client the other tests use.
            var signedIn = new HttpClient { BaseAddress = http.BaseAddress };
            signedIn.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)login["AccessToken"]);
            return new AdministratorWebClient(signedIn, Assemblies);
        }

        // The administrator comes with a user, whose UserId the helper signs in as. The plain user
        // created next has no administrator.
        var administrator = await host.CentralCommandAsync("Administrator/AdministratorCreateRequest", new { }, new { Email = "wc.current@example.com", PersonName = new { FirstName = "Cur", LastName = "Rent" }, Roles = new[] { "CentralAdministratorCustomerManager" } });
        var user = await host.CentralCommandAsync("User/UserCreateRequest", new { }, new { Email = "wc.noadmin@example.com", Password = "Secret-123x" });

        Assert.Equal((string)administrator["Id"], (await (await SignedInAsync((string)administrator["UserId"], "wc.current@example.com")).HandleAsync(new AdministratorGetByCurrentUserQuery())).Id);
        // Signed in as a user without an administrator, the current-user query throws
        // ObjectNotFoundException on the client side.
        await Assert.ThrowsAsync<ObjectNotFoundException>(async () => await (await SignedInAsync((string)user["Id"], "wc.noadmin@example.com")).HandleAsync(new AdministratorGetByCurrentUserQuery()));
    }

    [Fact]
    public async Task ListsTheCurrencies()
    {
        var currencies = new CurrencyWebClient(http, Assemblies);

        var all = await currencies.HandleAsync(new CurrencyGetAllQuery(), default);

        Assert.Contains(all, c => c.Id == "USD" && c.Default);
        // The cached listing must give the same ids, in the same order, as the direct one.
        Assert.Equal(all.Select(c => c.Id), (await currencies.HandleAsync(new CurrencyGetAllFromCacheQuery())).Select(c => c.Id));
    }

    [Fact]
    public async Task RunsAScanCountAndReadsTheCountsBack()
    {
        var runs = new SessionCounterScanCountRunWebClient(http, Assemblies);
        // This run is created without setting Enqueue, and the loop below expects it to complete.
        var run = await runs.HandleAsync(new ScanCountRunCommand<ScanCountRunCreateRequest>(new ScanCountRunIdentifier(), new ScanCountRunCreateRequest(), null));
        // Polls at most 600 times, 100 ms apart, about a minute, before the state is asserted.
        for (var wait = 0; wait < 600 && run.State is not (RunStateEnum.Completed or RunStateEnum.Faulted); wait++)
        {
            await Task.Delay(100);
            run = await runs.HandleAsync(new ScanCountRunGetByIdQuery { Id = run.Id });
        }

        Assert.Equal(RunStateEnum.Completed, run.State);
        Assert.Contains((await runs.HandleAsync(new ScanCountRunGetAllQuery())).Items, r => r.Id == run.Id);
        // This second run is created with Enqueue false and cancelled at once. The cancel's answer
        // carries the Cancelled state.
        var idle = await runs.HandleAsync(new ScanCountRunCommand<ScanCountRunCreateRequest>(new ScanCountRunIdentifier(), new ScanCountRunCreateRequest { Enqueue = false }, null));
        Assert.Equal(RunStateEnum.Cancelled, (await runs.HandleAsync(new ScanCountRunCommand<RunCancelRequest>(new ScanCountRunIdentifier(idle.Id), new RunCancelRequest(), null))).State);

        // Month ids count from January 2008: January 2024 is 193 (Backend/Data/pro.json).
        var monthly = new SessionCounterMonthlyScanCountWebClient(http, Assemblies);
        // Program pro counts 3 scans in month 193.
        Assert.Equal(3, (await monthly.HandleAsync(new MonthlyScanCountGetByIdQuery { ProgramId = "pro", Id = "193" })).ScanCount);
        // The date filters span January and February 2024, ids 193 and 194, and the answer lists
        // the later month first.
        Assert.Equal(new[] { "194", "193" }, (await monthly.HandleAsync(new MonthlyScanCountGetAllWithDateFiltersQuery { ProgramId = "pro", StartMonthStartDate = new DateTime(2024, 1, 1), EndMonthStartDate = new DateTime(2024, 2, 1) })).Select(m => m.Id));
        var accounts = new SessionCounterAccountMonthlyScanCountWebClient(http, Assemblies);
        // Narrowed to account c1, the same month still counts 3 scans.
        Assert.Equal(3, (await accounts.HandleAsync(new AccountMonthlyScanCountGetByIdQuery { ProgramId = "pro", AccountId = "c1", Id = "193" })).ScanCount);
        // The file's first two bytes must be PK, the zip signature that xlsx files start with.
        var file = await accounts.HandleAsync(new AccountMonthlyScanCountGetExcelFileQuery { ProgramId = "pro", AccountId = "c1" });
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(file, 0, 2));
    }

    [Fact]
    public async Task ErrorsComeBackAsTheDomainExceptions()
    {
        var agreements = new AgreementWebClient(http, Assemblies);
        // Adds wce so that the duplicate add and the stale change below both meet an existing
        // agreement.
        await agreements.HandleAsync(Agreement("wce", Terms()), default);

        await Assert.ThrowsAsync<ObjectNotFoundException>(() => agreements.HandleAsync(new AgreementGetByIdQuery { Id = "wcmissing" }, default));
        await Assert.ThrowsAsync<ObjectAlreadyExistsException>(() => agreements.HandleAsync(Agreement("wce", Terms()), default));
        // A quoted ETag that does not match the stored one gives the concurrency exception.
        await Assert.ThrowsAsync<OptimisticConcurrencyException>(() => agreements.HandleAsync(Agreement("wce", new AgreementChangeRequest { Name = "n", DocumentVersion = "1", Body = "b" }, "\"stale\""), default));
        // An empty name is refused as an ArgumentException or a type derived from it.
        await Assert.ThrowsAnyAsync<ArgumentException>(() => agreements.HandleAsync(Agreement("wcbad", Terms(name: "")), default));
        // The hyphenated id wc-bad, sent with otherwise valid terms, gives
        // InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => agreements.HandleAsync(Agreement("wc-bad", Terms()), default));
        // The session counter client maps an unknown run id to the same ObjectNotFoundException as
        // the Central clients.
        await Assert.ThrowsAsync<ObjectNotFoundException>(() => new SessionCounterScanCountRunWebClient(http, Assemblies).HandleAsync(new ScanCountRunGetByIdQuery { Id = "999" }));
    }
}
