using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>A new Insights account (its owner a new user), with a licence of the free add-on and a professional methylation add-on.</summary>
internal static class InsightsAccounts
{
    public static async Task<string> CreateAsync(HostFixture host)
    {
        await host.PostAsync("/insights/Program/ProgramAddRequest", new { identifier = new { Id = "methylation" }, request = new { Name = "Methylation", Description = "SNPs" }, userId = "u1" });
        foreach (var (id, professional) in new[] { ("free", false), ("i4methylation", true) })
        {
            await host.PostAsync("/insights/SoftwareProduct/SoftwareProductAddRequest", new
            {
                identifier = new { Id = id },
                request = new { Name = id, DisplayName = id, Description = "d", StripeProductId = "s", StripePlanId = "p", StripePlanPrice = 0, NetSuiteItemId = "n", IsProfessional = professional, ProgramIds = new[] { "methylation" }, FeatureIds = new[] { "report" } },
                userId = "u1",
            });
        }

        var email = $"owner{Guid.NewGuid():N}@example.com";
        var (_, user, _) = await host.PostAsync("/insights/User/UserCreateRequest", new { identifier = new { }, request = new { Email = email, Password = "S3cret!pass" }, userId = "u1" });
        var (status, account, _) = await host.PostAsync("/insights/Account/AccountCreateRequest", new
        {
            identifier = new { },
            request = new
            {
                UserId = (string)user["Id"],
                PersonInfo = new { Name = new { FirstName = "Ann", LastName = "Lee" }, Gender = "Female", DateOfBirth = new { Year = 1980, Month = 5, Day = 3 } },
                ContactInfo = new { Email = email, Phone = "+12025550123" },
                TimeZoneId = "America/New_York",
                License = new { ExpirationDate = "2030-01-01T00:00:00Z", AddonIds = new[] { "free", "i4methylation" } },
            },
            userId = (string)user["Id"],
        });
        Assert.True(status == 200, account?.ToString());
        return (string)account["Id"];
    }
}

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
        var accountId = await InsightsAccounts.CreateAsync(host);
        var (status, created, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "run1" }, request = new { ClientId = "1", ProgramId = "methylation", Remote = false }, userId = "u1" });
        Assert.True(status == 200, created.ToString());
        var (_, read, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetByIdQuery", new { AccountId = accountId, Id = "run1" });
        Assert.Equal("methylation", (string)read["ProgramId"]);
        Assert.Equal("1", (string)read["ClientId"]);
    }

    [Fact]
    public async Task StartsAMethylationRunWithItsProgramRun()
    {
        var accountId = await InsightsAccounts.CreateAsync(host);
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
        var accountId = await InsightsAccounts.CreateAsync(host);
        var (status, _, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "refused" }, request = new { ClientId = clientId, ProgramId = "methylation", Remote = remote }, userId = "u1" });
        Assert.Equal(expected, status);
    }

    [Fact]
    public async Task ListsRunsByStartAndClientKind()
    {
        var accountId = await InsightsAccounts.CreateAsync(host);
        await host.PostAsync("/insights/ProgramRun/ProgramRunCreateRequest", new { identifier = new { AccountId = accountId, Id = "own" }, request = new { ClientId = "1", ProgramId = "methylation", Remote = false }, userId = "u1" });
        var (_, professional, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetAllQuery", new { AccountId = accountId, IsProfessionalClient = true });
        var (_, started, _) = await host.PostAsync("/insights/ProgramRun/ProgramRunGetAllQuery", new { AccountId = accountId, HasStartDate = true, IsProfessionalClient = false });
        Assert.Empty(professional);
        Assert.Equal("own", (string)Assert.Single(started)["Id"]);
    }
}
