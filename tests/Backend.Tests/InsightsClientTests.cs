/*
 * Exercises Insights clients over HTTP: creating them, keeping notes, sending articles, starting
 * program runs and recording client imports, each on a new account from
 * InsightsWorld.NewAccountAsync. NewClientAsync creates a client on a given account and returns
 * the status and body, so a test can check both a refusal and a success. Articles can only be sent
 * to a client once it is linked to a client of another account, so those tests make a second
 * account whose master client "1" is the link target.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class InsightsClientTests
{
    private readonly HostFixture host;

    public InsightsClientTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// The third element of the PostAsync result is dropped; only the status and the client body
    /// are returned.
    /// </summary>
    private async Task<(int Status, JToken Body)> NewClientAsync(string accountId, string email)
    {
        var (status, client, _) = await host.PostAsync("/insights/Client/ClientCreateRequest", new
        {
            identifier = new { AccountId = accountId },
            request = new { PersonInfo = new { Name = new { FirstName = "Cal", LastName = "Client" }, Gender = "Male", DateOfBirth = new { Year = 1990, Month = 3, Day = 4 } }, ContactInfo = new { Email = email } },
            userId = "u1",
        });
        return (status, client);
    }

    [Fact]
    public async Task CreatesClientsOnePerEmailBesideTheMasterClient()
    {
        var account = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (status, client) = await NewClientAsync(account, "cal@example.com");
        Assert.Equal(200, status);
        // The master client already holds id "1", so the first client created beside it gets "2".
        Assert.Equal("2", (string)client["Id"]);
        var (_, read, _) = await host.PostAsync("/insights/Client/ClientGetByIdQuery", new { AccountId = account, Id = "2" });
        Assert.Equal("cal@example.com", (string)read["ContactInfo"]["Email"]);
        // The same address in other letter case is refused with 409, so client emails are compared
        // without regard to case within an account.
        Assert.Equal(409, (await NewClientAsync(account, "CAL@example.com")).Status);
        Assert.Equal(200, (await NewClientAsync(account, "other@example.com")).Status);
    }

    [Fact]
    public async Task KeepsANoteOnAClient()
    {
        var account = await InsightsWorld.NewAccountAsync(host, "free");
        await host.PostAsync("/insights/ClientNote/ClientNoteCreateRequest", new { identifier = new { AccountId = account, ClientId = "1" }, request = new { Title = "First visit", Body = "Went well" }, userId = "u1" });
        var (_, notes, _) = await host.PostAsync("/insights/ClientNote/ClientNoteGetAllQuery", new { AccountId = account, ClientId = "1" });
        Assert.Equal("Went well", (string)Assert.Single(notes)["Body"]);
    }

    [Fact]
    public async Task SendsAnArticleOnlyToALinkedClient()
    {
        var consumer = await InsightsWorld.NewAccountAsync(host, "free");
        var account = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        // The Guid gives the client an address not used by any earlier test on the shared host.
        var (_, client) = await NewClientAsync(account, $"c{Guid.NewGuid():N}@example.com");
        var (_, article, _) = await host.PostAsync("/insights/Article/ArticleCreateRequest", new { request = new { Name = "Sleep " + Guid.NewGuid(), Summary = "About sleep", Body = "<p>Sleep</p>" }, userId = "u1" });
        // Publishing needs the ETag returned when the article was created.
        await host.PostAsync("/insights/Article/ArticlePublishRequest", new { identifier = new { Id = (string)article["Id"], ETag = (string)article["ETag"] }, request = new { }, userId = "u1" });
        var send = new { identifier = new { AccountId = account }, request = new { ClientId = (string)client["Id"], ArticleId = (string)article["Id"], Message = "Read this" }, userId = "u1" };
        // The client is not linked yet, so sending is refused with 422.
        Assert.Equal(422, (await host.PostAsync("/insights/ClientArticle/ClientArticleCreateRequest", send)).Status);

        // Links the client to the master client "1" of the consumer account, using the ETag from
        // the client's creation.
        await host.PostAsync("/insights/Client/ClientLinkRequest", new { identifier = new { AccountId = account, Id = (string)client["Id"], ETag = (string)client["ETag"] }, request = new { RemoteClient = new { AccountId = consumer, Id = "1" } }, userId = "u1" });
        var (status, sent, _) = await host.PostAsync("/insights/ClientArticle/ClientArticleCreateRequest", send);
        Assert.True(status == 200, sent?.ToString());
        var (_, read, _) = await host.PostAsync("/insights/ClientArticle/ClientArticleGetByIdQuery", new { AccountId = account, Id = (string)sent["Id"] });
        Assert.Equal((string)article["Id"], (string)read["ArticleId"]);
    }

    /// <summary>A client's article summary lists every article sent to it, past the first page of 100.</summary>
    [Fact]
    public async Task SummarisesEveryArticleSentToAClient()
    {
        var consumer = await InsightsWorld.NewAccountAsync(host, "free");
        var account = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (_, client) = await NewClientAsync(account, $"c{Guid.NewGuid():N}@example.com");
        await host.PostAsync("/insights/Client/ClientLinkRequest", new { identifier = new { AccountId = account, Id = (string)client["Id"], ETag = (string)client["ETag"] }, request = new { RemoteClient = new { AccountId = consumer, Id = "1" } }, userId = "u1" });
        // 101 articles are sent, one more than a page of 100, so the summary has to go past the
        // first page to hold them all.
        for (var i = 0; i < 101; i++)
        {
            var (_, article, _) = await host.PostAsync("/insights/Article/ArticleCreateRequest", new { request = new { Name = "Diet " + Guid.NewGuid(), Summary = "About diet", Body = "<p>Diet</p>" }, userId = "u1" });
            await host.PostAsync("/insights/ClientArticle/ClientArticleCreateRequest", new { identifier = new { AccountId = account }, request = new { ClientId = (string)client["Id"], ArticleId = (string)article["Id"], Message = "Read this" }, userId = "u1" });
        }

        var (_, summary, _) = await host.PostAsync("/insights/ClientArticle/ClientArticleGetAllSummaryQuery", new { AccountId = account, ClientId = (string)client["Id"] });
        // Every article sent must appear, so the count is 101, not 100.
        Assert.Equal(101, summary.Count());
    }

    [Theory]
    [InlineData("BasicFoodProgramRun", "professional", 200)]
    [InlineData("AdvancedFoodProgramRun", "professional", 200)]
    [InlineData("CompassProgramRun", "professional", 422)]
    public async Task StartsAProgramRunThatTheLicenseAllows(string area, string addon, int expected)
    {
        // Each row gives the account the "free" add-on plus the row's add-on; with "professional"
        // the Compass run is refused with 422 and the two food program runs are accepted.
        var account = await InsightsWorld.NewAccountAsync(host, "free", addon);
        var (status, run, _) = await host.PostAsync($"/insights/{area}/{area}CreateRequest", new { identifier = new { AccountId = account }, request = new { ClientId = "1" }, userId = "u1" });
        Assert.Equal(expected, status);
        if (status == 200)
        {
            var (_, read, _) = await host.PostAsync($"/insights/{area}/{area}GetByIdQuery", new { AccountId = account, Id = (string)run["Id"] });
            // The run is started for the master client "1", whose person info comes from
            // NewAccountAsync with gender "Female", so the run's client context carries that
            // gender.
            Assert.Equal("Female", (string)read["ClientContext"]["Gender"]);
        }
    }

    [Fact]
    public async Task RecordsAClientImportRun()
    {
        // The import id starts with "c-" and ends with a new Guid, so no earlier import on the
        // shared host has the same id.
        var (status, import, _) = await host.PostAsync("/insights/ClientImport/ClientImportAddRequest", new { identifier = new { Id = "c-" + Guid.NewGuid() }, request = new { SourceETag = "e1" }, userId = "u1" });
        Assert.Equal(200, status);
        var (_, read, _) = await host.PostAsync("/insights/ClientImport/ClientImportGetByIdQuery", new { Id = (string)import["Id"] });
        // The SourceETag given when the import was added is stored and read back unchanged.
        Assert.Equal("e1", (string)read["SourceETag"]);
    }
}
