/*
 * Exercises notification templates, user notifications and reminders through the Lucid HTTP
 * routes. Templates outlive a single test in the shared host, so TemplateAsync accepts a template
 * that is already there. The reminder-run test builds an account, a client, a remote user and both
 * scan templates, and authorizes a remote scan. It then sets a reminder with one past date, runs
 * the reminder orchestration, and reads back the notifications and the reminder left behind.
 */
using Stubs.Outbox;

namespace Backend.Tests;

[Collection("host")]
public class LucidNotificationTests
{
    private readonly HostFixture host;

    public LucidNotificationTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>Adds the template unless an earlier test did.</summary>
    private async Task TemplateAsync(string id, string subject, string body)
    {
        // Posts directly rather than through CommandAsync so that a 409 from an earlier add is not
        // a failure; any status other than 200 or 409 fails the assertion.
        var (status, _, _) = await host.PostAsync("/lucid/NotificationTemplate/NotificationTemplateAddRequest", new { identifier = new { Id = id }, request = new { Subject = subject, Body = body }, userId = "u1" });
        Assert.Contains(status, new[] { 200, 409 });
    }

    [Fact]
    public async Task ATemplateIsAddedWithItsPlaceholdersAndFilledIn()
    {
        // An id with an upper-case letter is refused with 422.
        await host.CommandAsync("NotificationTemplate/NotificationTemplateAddRequest", new { Id = "Greeting" }, new { Subject = "Hi", Body = "Hello" }, 422);
        // With a valid id, a placeholder name with an upper-case letter is refused as well.
        await host.CommandAsync("NotificationTemplate/NotificationTemplateAddRequest", new { Id = "greeting" }, new { Subject = "Hi {{Name}}", Body = "Hello" }, 422);
        // The accepted template has CRLF line endings and two placeholders, one of which appears
        // in both subject and body.
        await host.CommandAsync("NotificationTemplate/NotificationTemplateAddRequest", new { Id = "greeting" }, new { Subject = "Hi {{name}}", Body = "Hello {{name}},\r\nwelcome {{place}}." });

        var read = await host.LucidAsync("NotificationTemplate/NotificationTemplateGetByIdAndVersionQuery", new { Id = "greeting", Version = 1 });
        // The stored body has its CRLF reduced to LF.
        Assert.Equal("Hello {{name}},\nwelcome {{place}}.", (string)read["Body"]);
        // Each placeholder is listed once across subject and body, so name appears once; the list
        // is sorted because its order is not part of the contract.
        Assert.Equal(new[] { "name", "place" }, read["Placeholders"].Select(p => (string)p).OrderBy(p => p));
        // Only name is supplied; ClearMissingPlaceHolders removes the unfilled place placeholder,
        // which is why no {{ is left in the body.
        var filled = await host.CommandAsync("NotificationTemplate/NotificationTemplateCreatePopulatedRequest", new { Id = "greeting" },
            new { PlaceholderDictionary = new { name = "Bob" }, ClearMissingPlaceHolders = true, Target = "Email" });
        Assert.Equal("Hi Bob", (string)filled["Subject"]);
        Assert.DoesNotContain("{{", (string)filled["Body"]);
    }

    [Fact]
    public async Task AUserNotificationIsMailedAndReadWithItsTemplateFilledIn()
    {
        var userId = await host.UserAsync("notified@user.example.com");
        await TemplateAsync("news", "News for {{name}}", "Dear {{name}}");
        // SendEmail asks for the filled template to be mailed; the stub Outbox records each
        // message instead of delivering it, so the next assertion can find it.
        var created = await host.CommandAsync("UserNotification/UserNotificationCreateRequest", new { UserId = userId },
            new { NotificationTemplateId = "news", SendEmail = true, PlaceholderDictionary = new { name = "Nia" } });
        Assert.True((bool)created["SendEmailSuccessful"]);
        Assert.Contains(host.App.Services.GetRequiredService<Outbox>().Sent, m => m.To == "notified@user.example.com" && m.Subject == "News for Nia");

        // Reading with Target Email returns the template filled with the placeholder values stored
        // on the notification.
        var read = await host.LucidAsync("UserNotification/UserNotificationGetByIdWithDetailsQuery", new { UserId = userId, Id = (string)created["Id"], Target = "Email" });
        Assert.Equal("News for Nia", (string)read["PopulatedNotificationTemplate"]["Subject"]);
        // Mailing the notification does not mark it read.
        Assert.False((bool)read["UserNotification"]["Read"]);
    }

    [Fact]
    public async Task AReminderKeepsItsDatesInOrderUnderAnIdOfItsTarget()
    {
        // The dates are given out of order. The id is built from the target's account id, its
        // client id and the lower-cased type, joined by hyphens; for example, rem, 7 and the type
        // give the id asserted below.
        var created = await host.CommandAsync("Reminder/ReminderCreateRequest", new { }, new
        {
            Target = new { AccountId = "rem", ClientId = "7" }, Type = "RemotePendingScanForRemoteUser", Dates = new[] { "2031-02-01T00:00:00Z", "2031-01-01T00:00:00Z" },
        });

        Assert.Equal("rem-7-remotependingscanforremoteuser", (string)created["Id"]);
        var read = await host.LucidAsync("Reminder/ReminderGetByIdQuery", new { Id = "rem-7-remotependingscanforremoteuser" });
        // NextDate is the earlier of the two dates, and both dates are kept.
        Assert.Equal(new DateTime(2031, 1, 1), (DateTime)read["NextDate"]);
        Assert.Equal(2, read["Dates"].Count());
    }

    /// <summary>A client asked for a remote scan is reminded once a reminder date has passed; the past date is dropped.</summary>
    [Fact]
    public async Task AReminderRunRemindsARemoteClientOfAPendingScan()
    {
        var (accountId, distributorId, _) = await host.AccountAsync("rem1");
        var clientId = (string)(await host.ClientAsync(accountId, "rem1@client.example.com"))["Id"];
        var remoteUserId = (string)(await host.CommandAsync("RemoteUser/RemoteUserCreateRequest", new { }, new { AccountId = accountId, ClientId = clientId, Email = "rem1@client.example.com", Password = "Secret-123!" }))["Id"];
        // The two templates whose ids appear in the notifications asserted below are added here,
        // with the placeholder names the test gives them.
        await TemplateAsync("remote-pending-scan", "{{wp-name}} asks for a scan", "Hi {{client-first-name}}");
        await TemplateAsync("remote-pending-scan-reminder", "Reminder: {{wp-name}} asks for a scan", "Hi {{client-first-name}}");
        await host.CommandAsync("Client/ClientAuthorizeRemoteClientScanRequest", new { AccountId = accountId, Id = clientId }, new { ScanPreferences = new { DistributorId = distributorId } });
        // The reminder is set after the authorization, with one date already past and one in the
        // future.
        await host.CommandAsync("Reminder/ReminderCreateOrChangeRequest", new { }, new
        {
            Target = new { AccountId = accountId, ClientId = clientId }, Type = "RemotePendingScanForRemoteUser", Dates = new[] { "2020-01-01T00:00:00Z", "2031-01-01T00:00:00Z" },
        });

        // The past date makes the reminder due; after the run only the future date is left as
        // NextDate.
        var record = await host.RunAsync("ReminderOrchestration", "OrchestrationCreateWithoutInputRequest", new { });
        Assert.Equal("Completed", (string)record["Status"]);
        // This is at least 1 rather than exactly 1 because due reminders left by other tests may
        // be processed in the same run.
        Assert.True((int)record["Progress"]["Processed"] >= 1);
        var notifications = await host.LucidAsync("UserNotification/UserNotificationGetAllQuery", new { UserId = remoteUserId });
        Assert.Equal(new[] { "remote-pending-scan", "remote-pending-scan-reminder" }, notifications.Select(n => (string)n["NotificationTemplate"]["Id"]).OrderBy(n => n));
        var reminder = await host.LucidAsync("Reminder/ReminderGetByIdQuery", new { Id = $"{accountId}-{clientId}-remotependingscanforremoteuser" });
        Assert.Equal(new DateTime(2031, 1, 1), (DateTime)reminder["NextDate"]);
    }
}
