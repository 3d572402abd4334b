// Central's outside messaging (mail, Teams) goes through the Outbox stand-in.
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Newtonsoft.Json;
using Stubs.Outbox;

namespace Backend.Central.Common;

public class Emailer : IEmailer
{
    private readonly Outbox outbox;

    public Emailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// Sends one outbox message on the email channel for each recipient, awaiting each in turn. A
    /// null To sends nothing. With an attachment, the payload becomes an object holding Body and
    /// Attachment instead of the bare body.
    /// </summary>
    public async Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default)
    {
        foreach (var to in emailSendRequest.To ?? Enumerable.Empty<string>())
            await outbox.SendAsync("email", to, emailSendRequest.Subject, emailSendRequest.Attachment == null ? emailSendRequest.Body : new { emailSendRequest.Body, emailSendRequest.Attachment });
    }
}

public class TeamsMessageSender : ITeamsMessageSender
{
    private readonly Outbox outbox;
    private readonly IConfiguration configuration;

    public TeamsMessageSender(Outbox outbox, IConfiguration configuration)
    {
        this.outbox = outbox;
        this.configuration = configuration;
    }

    /// <summary>
    /// Every Teams message goes to the one channel configured in Central:TeamsChannel. Its title is
    /// built from the level name, a colon and the context.
    /// </summary>
    public Task SendAsync(string context, TeamsMessageLevelEnum level, string message, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("teams", configuration["Central:TeamsChannel"], $"{level}: {context}", message);

    /// <summary>
    /// The object is serialized to indented JSON and then sent through SendAsync above.
    /// </summary>
    public Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message, CancellationToken cancellationToken = default) =>
        SendAsync(context, level, JsonConvert.SerializeObject(message, Formatting.Indented), cancellationToken);
}
