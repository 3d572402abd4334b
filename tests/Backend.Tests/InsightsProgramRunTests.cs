/*
 * Creates Insights program runs for a new account's client through the host and reads them back.
 * Plain runs take a caller-chosen Id. Methylation runs get their Id from the server, and a program
 * run exists under that same Id. Further tests cover refused requests and the list filters.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights program runs (plain and methylation) through the host.</summary>
[Collection("host")]
public class InsightsProgramRunTests
{
    private readonly HostFixture host;

    public InsightsProgramRunTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task RunsAProgramForTheAccountsOwnClient()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        // ClientId "1" with Remote false is the accepted combination here; the theory below
        // expects the same client with Remote true to be refused.
        var (status, created, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "run1" }, request = new { ClientId = "1", ProgramId = "methylation", Remote = false }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        var (_, read, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetByIdQuery", new { AccountId = accountId, Id = "run1" });
        Assert.Equal("methylation", (string)read["ProgramId"]);
        Assert.Equal("1", (string)read["ClientId"]);
    }

    [Fact]
    public async Task StartsAMethylationRunWithItsProgramRun()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        // The identifier has no Id: the created body supplies it, and that Id is then used to read
        // the program run as well.
        var (status, created, _) = await host.PostAsync("/insights/MethylationProgramRun/MethylationProgramRunCreateRequest", new { identifier = new { AccountId = accountId }, request = new { ClientId = "1", Remote = false }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        var (_, run, _) = await host.PostAsync("/insights/MethylationProgramRun/MethylationProgramRunGetByIdQuery", new { AccountId = accountId, Id = (string)created["Id"] });
        var (_, programRun, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetByIdQuery", new { AccountId = accountId, Id = (string)created["Id"] });
        Assert.Equal("Female", (string)run["ClientContext"]["Gender"]);
        Assert.Equal("methylation", (string)programRun["ProgramId"]);
    }

    [Theory]
    [InlineData("77", false, 404)]
    [InlineData("1", true, 422)]
    public async Task RefusesRunsForUnknownOrPersonalRemoteClients(string clientId, bool remote, int expected)
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (status, _, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "refused" }, request = new { ClientId = clientId, ProgramId = "methylation", Remote = remote }, userId = "u1" });
        Assert.Equal(expected, status);
    }

    [Fact]
    public async Task ListsRunsByStartAndClientKind()
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "own" }, request = new { ClientId = "1", ProgramId = "methylation", Remote = false }, userId = "u1" });
        // The only run is for a non-professional client. The professional filter therefore returns
        // nothing, while HasStartDate with IsProfessionalClient false returns exactly that run.
        var (_, professional, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetAllQuery", new { AccountId = accountId, IsProfessionalClient = true });
        var (_, started, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetAllQuery", new { AccountId = accountId, HasStartDate = true, IsProfessionalClient = false });
        Assert.Empty(professional);
        Assert.Equal("own", (string)Assert.Single(started)["Id"]);
    }
}
