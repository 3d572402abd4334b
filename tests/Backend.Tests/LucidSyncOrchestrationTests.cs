/*
 * Runs the sync orchestrations and the last-run listing through the Lucid routes. The English text
 * sync tests add content, run a full scan and read the texts back. Text ids are built from the
 * collection, the item id and the field name, all in lower case. The role-sync test strips a role
 * directly through the user repository, bypassing the routes, and checks that a run restores it.
 */
using ZettaVision.CloudCore.Domain.User.Commands;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;

namespace Backend.Tests;

[Collection("host")]
public class LucidSyncOrchestrationTests
{
    private readonly HostFixture host;

    public LucidSyncOrchestrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AnEnglishTextSyncAddsTheTextsOfNewContent()
    {
        var id = (string)(await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = "Zinc Sync", Description = "A trace element", Signature = LucidBiomarkerTests.Signature }))["Id"];

        // FullScan is set so the run covers all content, including the biomarker just created.
        var record = await host.RunAsync("EnglishTextSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { FullScan = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        // The single BiomarkerName entry must count at least one added text; other new biomarkers
        // may be counted too.
        Assert.True((int)record["Progress"]["Changes"].Single(c => (string)c["Type"] == "BiomarkerName")["Added"] >= 1);
        // Each text id takes the form collection.id.field, such as biomarkers.{id}.name here.
        Assert.Equal("Zinc Sync", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = $"biomarkers.{id}.name" }))["Text"]);
        Assert.Equal("A trace element", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = $"biomarkers.{id}.description" }))["Text"]);
    }

    [Fact]
    public async Task AnEnglishTextSyncStoresTheHtmlBodyOfANotificationTemplate()
    {
        await host.CommandAsync("NotificationTemplate/NotificationTemplateAddRequest", new { Id = "sync-html" }, new { Subject = "Hi {{name}}", Body = "Plain {{name}}", HtmlBody = "<p>Rich {{name}}</p>" });

        var record = await host.RunAsync("EnglishTextSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { FullScan = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        Assert.Equal("Plain {{name}}", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "notificationtemplates.sync-html.body" }))["Text"]);
        // The HTML body is stored as its own text beside the plain body, with its markup kept
        // unchanged.
        Assert.Equal("<p>Rich {{name}}</p>", (string)(await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "notificationtemplates.sync-html.htmlbody" }))["Text"]);
    }

    /// <summary>Roles lost in the sign-in service are given back from the administrator, account and remote-user records.</summary>
    [Fact]
    public async Task ARoleSyncRestoresTheRolesOfAnAccountUser()
    {
        var (_, _, userId) = await host.AccountAsync("role1");
        var users = host.App.Services.GetRequiredService<IUserRepository>();
        // The user must hold the account role before it is stripped; otherwise the restore below
        // would prove nothing.
        var user = await users.LoadAsync(new UserIdentifier(userId));
        Assert.Contains("LucidAccountUser", user.Aggregate.Roles);
        // Replaces the subset made up of LucidAccountUser with no roles, so only that role is
        // removed and any others stay.
        user.Aggregate.Apply(new UserReplaceRoleSubsetRequest { Roles = new string[0], RoleSubset = new[] { "LucidAccountUser" } });
        await users.UpdateAsync(user);

        var record = await host.RunAsync("RoleSyncOrchestration", "OrchestrationCreateRequest", new { Input = new { FullScan = true } });
        Assert.Equal("Completed", (string)record["Status"]);
        // At least one account user must be updated; users of accounts from other tests may be
        // counted too.
        Assert.True((int)record["Progress"]["AccountChanges"]["Updated"] >= 1);
        Assert.Contains("LucidAccountUser", (await users.LoadAsync(new UserIdentifier(userId))).Aggregate.Roles);
    }

    [Fact]
    public async Task TheLastRunOfEachKindIsListed()
    {
        // The run's own status is not checked here; the listing must report it as Completed.
        var record = await host.RunAsync("SetupOrchestration", "OrchestrationCreateRequest", new { Input = new { SetupAzureTables = true } });

        var last = await host.LucidAsync("LastOrchestration/LastOrchestrationGetAllQuery", new { });
        var setup = last.Single(o => (string)o["Type"] == "SetupOrchestration");
        // The listed SetupOrchestration entry must be this run, in the Completed state.
        Assert.Equal(((string)record["Id"], "Completed"), ((string)setup["Id"], (string)setup["Status"]));
        // The entry also carries a warning threshold.
        Assert.NotNull(setup["WarningThreshold"]);
    }
}
