// Lucid's outside messaging (mail, push notifications, Teams, machine translation) goes through the Outbox stand-in.
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Newtonsoft.Json;
using Stubs.Outbox;

namespace Backend.Lucid.Common;

/// <summary>
/// Sends one email per recipient, each with the same subject and body. A null recipient list sends
/// nothing.
/// </summary>
public class Emailer : IEmailer
{
    private readonly Outbox outbox;

    public Emailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    public async Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default)
    {
        // A null To list is treated as empty, so the loop sends nothing.
        foreach (var to in emailSendRequest.To ?? Enumerable.Empty<EmailWithNameModel>())
            await outbox.SendAsync("email", to.Email, emailSendRequest.Subject, emailSendRequest.Body);
    }
}

public class FirebaseCloudMessagingSender : IFirebaseCloudMessagingSender
{
    private readonly Outbox outbox;

    public FirebaseCloudMessagingSender(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>A device id that is blank cannot be sent to; every other one is.</summary>
    public async Task<FirebaseCloudMessagingSenderResultModel> SendAllAsync(List<string> deviceIds, string title, string message, CancellationToken cancellationToken = default)
    {
        var sent = new List<string>();
        // Blank ids are skipped here and never reach the outbox. They come back in FailureIds
        // through the Except below.
        foreach (var deviceId in deviceIds.Where(d => !string.IsNullOrWhiteSpace(d)))
        {
            await outbox.SendAsync("push", deviceId, title, message);
            sent.Add(deviceId);
        }

        // Except compares as sets, so duplicates collapse. For example, ["a", " ", "a"] gives
        // SuccessIds ["a", "a"] and FailureIds [" "].
        return new FirebaseCloudMessagingSenderResultModel { SuccessIds = sent, FailureIds = deviceIds.Except(sent).ToList() };
    }
}

/// <summary>
/// Every message goes to the single recipient read from the Lucid:TeamsChannel setting, which is
/// looked up again on each call.
/// </summary>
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
    /// The subject is the level's enum name, a colon and the context. The message text is passed
    /// through unchanged.
    /// </summary>
    public Task SendAsync(string context, TeamsMessageLevelEnum level, string message, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("teams", configuration["Lucid:TeamsChannel"], $"{level}: {context}", message);

    /// <summary>
    /// Newtonsoft turns the object into indented JSON, which is then sent as the message text
    /// through SendAsync above.
    /// </summary>
    public Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message, CancellationToken cancellationToken = default) =>
        SendAsync(context, level, JsonConvert.SerializeObject(message, Formatting.Indented), cancellationToken);
}

/// <summary>
/// Stand-in for the machine translation service: records each request and answers with the text marked with the
/// target language ("[de] Hello"), so that a machine translation can be told from the English.
/// </summary>
public class MachineTranslator : IMachineTranslator
{
    private readonly Outbox outbox;

    public MachineTranslator(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// Wraps the text in a one-item batch. Single returns the only translation.
    /// </summary>
    public async Task<string> TranslateAsync(string language, string text, bool isHtml = false, CancellationToken cancellationToken = default) =>
        (await TranslateAllAsync(language, new[] { text }, isHtml, cancellationToken)).Single();

    public async Task<IEnumerable<string>> TranslateAllAsync(string language, IEnumerable<string> texts, bool isHtml = false, CancellationToken cancellationToken = default)
    {
        // The texts are copied into a list once, so the outbox records the same items that are
        // translated.
        var list = texts.ToList();
        // The whole batch becomes one outbox entry, addressed to the language, with "html" or
        // "text" as its subject.
        await outbox.SendAsync("translation", language, isHtml ? "html" : "text", list);
        // Null and empty texts come back unchanged. Order and count are kept, so results line up
        // with the inputs.
        return list.Select(t => string.IsNullOrEmpty(t) ? t : $"[{language}] {t}").ToList();
    }
}
