/*
 * Walks an anonymous registration through create, account info, agreement and queued processing,
 * then checks the account and user it makes. It also checks requests the rules refuse. Each step
 * passes the Id and ETag from the previous response, so responses must be reassigned in order for
 * the next step to match the stored version.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights registrations (and the users they make) through the host.</summary>
[Collection("host")]
public class InsightsRegistrationTests
{
    private readonly HostFixture host;

    public InsightsRegistrationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// A null registration yields a null Id and ETag, which is what the create sends. userId is
    /// null because no user exists yet.
    /// </summary>
    private Task<(int Status, JToken Body, HttpResponseMessage Response)> Command(string name, JToken registration, object request) =>
        host.PostAsync("/insights/Registration/" + name, new { identifier = new { Id = (string)registration?["Id"], ETag = (string)registration?["ETag"] }, request, userId = (string)null });

    [Fact]
    public async Task RegistersANewUserIntoAnAccount()
    {
        await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var email = $"cy{Guid.NewGuid():N}@example.com";
        var (status, registration, _) = await Command("RegistrationCreateRequest", null, new { AddonIds = new[] { "free" }, LanguageId = "fr", TimeZoneId = "Europe/Paris" });
        Assert.True(status == 200, registration.ToString());
        (_, registration, _) = await Command("RegistrationChangeAccountInfoRequest", registration, new
        {
            Password = "S3cret!pass99",
            PersonInfo = new { Name = new { FirstName = "Cy", LastName = "Dee" }, Gender = "Male", DateOfBirth = new { Year = 1985, Month = 2, Day = 3 } },
            ContactInfo = new { Email = email, Phone = "+12025550199" },
        });
        (_, registration, _) = await Command("RegistrationAgreeToAgreementRequest", registration, new { PandaDocDocumentId = "doc1", IPAddress = "127.0.0.1" });
        (status, _, _) = await Command("RegistrationProcessRequest", registration, new { Enqueue = true });
        // Processing is enqueued, so only acceptance is checked here; the outcome is polled below.
        Assert.Equal(200, status);

        JToken read = null;
        // Up to 50 polls of 100 ms, stopping once ProcessInfo.Status is "Completed" or "Error".
        for (var i = 0; i < 50 && (string)read?["ProcessInfo"]?["Status"] is not ("Completed" or "Error"); i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/Registration/RegistrationGetByIdQuery", new { Id = (string)registration["Id"] });
        }

        Assert.Equal("Completed", (string)read["ProcessInfo"]["Status"]);
        // ProcessInfo.AccountId names the account made by processing. That account must point at
        // the user found by the registration's email and keep the registration's language.
        var (_, account, _) = await host.PostAsync("/insights/Account/AccountGetByIdQuery", new { Id = (string)read["ProcessInfo"]["AccountId"] });
        var (_, user, _) = await host.PostAsync("/insights/User/UserGetByEmailQuery", new { Email = email });
        Assert.Equal("fr", (string)account["Settings"]["LanguageId"]);
        Assert.Equal((string)user["Id"], (string)account["UserId"]);
    }

    [Theory]
    [InlineData("{\"AddonIds\":[\"free\"],\"LanguageId\":\"de\"}", "RegistrationCreateRequest", 422)]
    [InlineData("{\"AddonIds\":[\"free\"],\"TimeZoneId\":\"Mars/Olympus\"}", "RegistrationCreateRequest", 400)]
    [InlineData("{\"UserId\":\"u9\",\"Password\":\"S3cret!pass99\",\"PersonInfo\":{},\"ContactInfo\":{\"Email\":\"x@example.com\"}}", "RegistrationChangeAccountInfoRequest", 422)]
    public async Task RefusesWhatTheRulesForbid(string request, string name, int expected)
    {
        JToken registration = null;
        // Every case but the create needs an existing registration to act on.
        if (name != "RegistrationCreateRequest")
            (_, registration, _) = await Command("RegistrationCreateRequest", null, new { AddonIds = new[] { "free" } });
        // JObject.Parse sends the row's JSON unchanged as the request.
        var (status, body, _) = await Command(name, registration, JObject.Parse(request));
        Assert.True(status == expected, body?.ToString());
    }
}
