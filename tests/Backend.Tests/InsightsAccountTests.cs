/*
 * Builds Insights accounts and runs Insights orchestrations over HTTP against the shared host,
 * then checks accounts, their master client, appointments, emails, associates and setup data.
 * InsightsWorld holds the two helpers the Insights test classes share. NewAccountAsync runs the
 * setup orchestration, creates a user with a fresh address and then an account whose licence
 * carries the given add-ons. RunAsync starts an orchestration and polls it until it ends. Most
 * tests make a new account, so data left by earlier tests on the same host is not read back.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>What the Insights account tests start from: the setup's programs and software products, a new user's account.</summary>
internal static class InsightsWorld
{
    /// <summary>
    /// Returns the id of a new account; addonIds becomes the licence's AddonIds, so "professional"
    /// switches on the features that some tests need.
    /// </summary>
    public static async Task<string> NewAccountAsync(HostFixture host, params string[] addonIds)
    {
        // Setup runs again on every call, and its result is not checked, so a setup that fails
        // only shows later as a failing request.
        await RunAsync(host, "SetupOrchestration", new { Input = new { SetupPrograms = true, SetupSoftwareProducts = true, SetupEmailTemplates = true } });
        // A new Guid in "N" format (32 hex digits, no hyphens) gives each account its own user and
        // email address on the shared host.
        var email = $"u{Guid.NewGuid():N}@example.com";
        var (_, user, _) = await host.PostAsync("/insights/User/UserCreateRequest", new { request = new { Email = email, Password = "Secret-123" }, userId = "u1" });
        var (status, account, _) = await host.PostAsync("/insights/Account/AccountCreateRequest", new
        {
            request = new
            {
                UserId = (string)user["Id"], TimeZoneId = "America/Toronto", License = new { AddonIds = addonIds },
                PersonInfo = new { Name = new { FirstName = "Ann", LastName = "Lee" }, Gender = "Female", DateOfBirth = new { Year = 1980, Month = 1, Day = 2 } },
                ContactInfo = new { Email = email, Phone = "+15145551234", Address = new { Line1 = "1 Main", City = "Montreal", Country = "CA", Province = "QC", PostalCode = "H1A1A1" } },
            },
            userId = "u1",
        });
        // The response body is the assertion message, so a refused account shows why it was
        // refused.
        Assert.True(status == 200, account?.ToString());
        return (string)account["Id"];
    }

    /// <summary>
    /// A null request starts the run through OrchestrationCreateWithoutInputRequest with an empty
    /// body; anything else goes through OrchestrationCreateRequest as it is, so callers must wrap
    /// their input in an Input property themselves.
    /// </summary>
    public static async Task<JToken> RunAsync(HostFixture host, string area, object request)
    {
        var (status, created, _) = await host.PostAsync($"/insights/{area}/" + (request == null ? "OrchestrationCreateWithoutInputRequest" : "OrchestrationCreateRequest"), new { request = request ?? new { }, userId = "u1" });
        Assert.True(status == 200, created?.ToString());
        JToken run = null;
        // Polls at most 100 times, 100 ms apart. If the run has not ended by then, the last record
        // read is returned as it is, and callers check its Status themselves.
        for (var i = 0; i < 100 && (string)run?["Status"] is not ("Completed" or "Failed"); i++)
        {
            await Task.Delay(100);
            (_, run, _) = await host.PostAsync($"/insights/{area}/OrchestrationSequentialGetByIdQuery", new { Id = (string)created["Id"] });
        }

        return run;
    }
}

/// <summary>
/// All tests share the collection's host, and most start from a new account made by
/// InsightsWorld.NewAccountAsync.
/// </summary>
[Collection("host")]
public class InsightsAccountTests
{
    private readonly HostFixture host;

    public InsightsAccountTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnAccountWithItsMasterClientAndAReferralCode()
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free");
        var (_, account, _) = await host.PostAsync("/insights/Account/AccountGetByIdQuery", new { Id = id });
        // The account name joins the first and last name given in NewAccountAsync, "Ann" and
        // "Lee".
        Assert.Equal("Ann Lee", (string)account["Name"]);
        // The referral code must be exactly 12 lowercase letters or digits.
        Assert.Matches("^[a-z0-9]{12}$", (string)account["ReferralCode"]);
        // The master client has id "1" and carries the phone number given in the account's contact
        // info.
        var (_, master, _) = await host.PostAsync("/insights/Client/ClientGetByIdQuery", new { AccountId = id, Id = "1" });
        Assert.Equal("+15145551234", (string)master["ContactInfo"]["Phone"]);
    }

    /// <summary>
    /// With "free" alone the appointment setting is refused with 422 and no calendar exists (404);
    /// adding "professional" gives 200 for both.
    /// </summary>
    [Theory]
    [InlineData("free", 422)]
    [InlineData("free,professional", 200)]
    public async Task AppointmentSettingsAndTheCalendarNeedTheAppointmentFeature(string addons, int expected)
    {
        var id = await InsightsWorld.NewAccountAsync(host, addons.Split(','));
        var (status, _, _) = await host.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingAddRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" });
        Assert.Equal(expected, status);
        var (calendar, _, _) = await host.PostAsync("/insights/AccountCalendar/AccountCalendarGetByIdQuery", new { Id = id });
        Assert.Equal(expected == 200 ? 200 : 404, calendar);
    }

    [Fact]
    public async Task BooksAnAppointmentAndRefusesAnOverlappingOne()
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        // The setting's ETag is sent with the appointment type that follows, so the type is added
        // to the setting that was just read.
        var (_, setting, _) = await host.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingAddRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" });
        await host.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingCreateAppointmentTypeRequest",
            new { identifier = new { Id = id, ETag = (string)setting["ETag"] }, request = new { Name = "Consult", Price = 50, Duration = "01:00:00", OwnerQualified = true }, userId = "u1" });
        var (_, client, _) = await host.PostAsync("/insights/Client/ClientCreateRequest", new { identifier = new { AccountId = id }, request = new { PersonInfo = new { Name = new { FirstName = "Cal", LastName = "Client" }, Gender = "Male", DateOfBirth = new { Year = 1990, Month = 3, Day = 4 } }, ContactInfo = new { Email = "cal@example.com" } }, userId = "u1" });
        // The start is three days from today at 15:00 UTC; the type id "1" is the type created
        // just before, on a setting that had none.
        var booking = new { identifier = new { AccountId = id }, request = new { ClientId = (string)client["Id"], TypeId = "1", StartDate = DateTime.UtcNow.Date.AddDays(3).AddHours(15) }, userId = "u1" };
        var (status, appointment, _) = await host.PostAsync("/insights/Appointment/AppointmentCreateRequest", booking);
        Assert.True(status == 200, appointment?.ToString());
        // No duration is given in the booking, so the one-hour duration comes from the appointment
        // type.
        Assert.Equal("01:00:00", (string)appointment["Duration"]);
        // The same booking sent again covers the same hour and is refused with 422.
        Assert.Equal(422, (await host.PostAsync("/insights/Appointment/AppointmentCreateRequest", booking)).Status);
    }

    [Theory]
    [InlineData("AccountFood")]
    [InlineData("AccountService")]
    public async Task AnItemOutsideTheAreasSpecialCollectionIsRefused(string area)
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free");
        // The generated item is sent straight back as the body of the create request; the Guid
        // makes each name new on the shared host.
        var (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemGenerateZLUNRequest", new { request = new { Name = "Kale " + Guid.NewGuid() }, userId = "u1" });
        (_, item, _) = await host.PostAsync("/insights/VirtualItem/VirtualItemCreateRequest", new { request = item, userId = "u1" });
        // The body carries both FoodId and ServiceId set to the item id, so one request shape
        // serves both areas.
        var (status, _, _) = await host.PostAsync($"/insights/{area}/{area}CreateRequest", new { identifier = new { AccountId = id, Id = (string)item["Id"] }, request = new { FoodId = (string)item["Id"], ServiceId = (string)item["Id"] }, userId = "u1" });
        Assert.Equal(422, status);
    }

    [Fact]
    public async Task KeepsAnAccountEmailAndRendersIt()
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free");
        // Template accounttermsandconditions, version 1, is filled from the placeholder
        // dictionary, where accountname is set to "Ann's clinic".
        var (_, email, _) = await host.PostAsync("/insights/AccountEmail/AccountEmailCreateRequest",
            new { identifier = new { AccountId = id }, request = new { EmailTemplate = new { Id = "accounttermsandconditions", Version = 1 }, PlaceholderDictionary = new { accountname = "Ann's clinic" } }, userId = "u1" });
        var (status, read, _) = await host.PostAsync("/insights/AccountEmail/AccountEmailGetPopulatedEmailTemplateByIdQuery", new { AccountId = id, Id = (string)email["Id"] });
        Assert.Equal(200, status);
        // The rendered body must hold the placeholder value given when the email was created.
        Assert.Contains("Ann's clinic", (string)read["PopulatedEmailTemplate"]["Body"]);
    }

    [Fact]
    public async Task AddsAnAssociate()
    {
        var id = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        await host.PostAsync("/insights/Associate/AssociateCreateRequest", new { identifier = new { AccountId = id }, request = new { AccountId = id, Name = new { FirstName = "Sam", LastName = "Aide" }, Email = "sam@example.com" }, userId = "u1" });
        var (_, found, _) = await host.PostAsync("/insights/Associate/AssociateGetAllQuery", new { AccountId = id });
        // A new account has no associates, so the one created above must be the only one found.
        Assert.Equal("sam@example.com", (string)Assert.Single(found)["Email"]);
    }

    /// <summary>The token in an associate's invitation link is made with the secret that the settings give.</summary>
    [Fact]
    public async Task AnAssociateInvitationTokenFollowsTheConfiguredSecret()
    {
        // A host of its own is built with a different secret, so the token cannot match one made
        // with the secret of the shared host.
        var other = new HostFixture { Settings = new[] { "--Insights:CustomerPortal:AssociateInvitationTokenSecret=another-secret" } };
        await other.InitializeAsync();
        var id = await InsightsWorld.NewAccountAsync(other, "free", "professional");
        await other.PostAsync("/insights/AccountAppointmentSetting/AccountAppointmentSettingAddRequest", new { identifier = new { Id = id }, request = new { }, userId = "u1" });
        var (_, associate, _) = await other.PostAsync("/insights/Associate/AssociateCreateRequest", new { identifier = new { AccountId = id }, request = new { AccountId = id, Name = new { FirstName = "Sam", LastName = "Aide" }, Email = "sam@example.com" }, userId = "u1" });
        var (_, url, _) = await other.PostAsync("/insights/Associate/AssociateGetInvitationUrlQuery", new { Id = (string)associate["Id"] });
        // The expected token is the lowercase hex MD5 of the associate id, a dot and the
        // configured secret.
        var token = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes((string)associate["Id"] + ".another-secret"))).ToLowerInvariant();
        // The ampersands on both sides make the token a whole query parameter that sits between
        // other parameters.
        Assert.Contains("&token=" + token + "&", (string)url["Url"]);
        await other.DisposeAsync();
    }

    [Fact]
    public async Task SetupSeedsTheRootAdministratorAndTheProducts()
    {
        // Unlike NewAccountAsync, this setup also seeds the root administrators.
        var run = await InsightsWorld.RunAsync(host, "SetupOrchestration", new { Input = new { SetupRootAdministrators = true, SetupSoftwareProducts = true, SetupPrograms = true } });
        Assert.Equal("Completed", (string)run["Status"]);
        var (_, admins, _) = await host.PostAsync("/insights/Administrator/AdministratorGetAllQuery", new { Email = "admin@example.com" });
        Assert.Single(admins);
        var (status, _, _) = await host.PostAsync("/insights/SoftwareProduct/SoftwareProductGetByIdQuery", new { Id = "professional" });
        Assert.Equal(200, status);
    }

    /// <summary>
    /// A null request starts the orchestration without input; a JSON string is parsed and sent as
    /// its request, e.g. the translation export once with LanguageIds and once without.
    /// </summary>
    [Theory]
    [InlineData("AccountCalendarSyncOrchestration", null)]
    [InlineData("AccountMetricOrchestration", null)]
    [InlineData("AccountSetupOrchestration", "{\"Input\":{\"FullScan\":true}}")]
    [InlineData("AppointmentConfirmationOrchestration", null)]
    [InlineData("Auth0EmailSyncOrchestration", null)]
    [InlineData("ArticleRecommendationOrchestration", "{\"Input\":{\"Full\":true}}")]
    [InlineData("AngularTranslationExportOrchestration", "{\"Input\":{\"AngularProgramId\":\"customerportal\",\"LanguageIds\":[\"fr\"]}}")]
    [InlineData("AngularTranslationExportOrchestration", "{\"Input\":{\"AngularProgramId\":\"customerportal\"}}")]
    [InlineData("DistributorProductSyncOrchestration", null)]
    public async Task OrchestrationsRunToCompletion(string area, string request)
    {
        // An account with "free" and "professional" exists before each run, so the orchestrations
        // have at least one account to go through.
        await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var run = await InsightsWorld.RunAsync(host, area, request == null ? null : JObject.Parse(request));
        Assert.True((string)run["Status"] == "Completed", run.ToString());
    }
}
