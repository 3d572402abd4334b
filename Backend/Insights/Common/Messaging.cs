/*
 * Each class turns one messaging interface call into a single outbox send. The arguments are, in
 * order, a channel name, a target, an optional subject and a payload. UrlShortener also keeps a
 * map from URL to short URL in memory, so a repeated request reuses its code.
 */
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Newtonsoft.Json;
using Stubs.Outbox;

namespace Backend.Insights.Common;

// The Insights service's outside messaging (mail, SMS, Teams, URL shortener) goes through the outbox stand-in.
public class Emailer : IEmailer
{
    private readonly Outbox outbox;

    public Emailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null request and ArgumentException when To is null or
    /// empty, before anything is sent. Recipients are joined with commas into one target, and the
    /// whole request object is sent as the payload.
    /// </summary>
    public Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(emailSendRequest);
        if (emailSendRequest.To == null || !emailSendRequest.To.Any())
            throw new ArgumentException("An email needs at least one recipient.", nameof(emailSendRequest.To));
        return outbox.SendAsync("Email", string.Join(",", emailSendRequest.To), emailSendRequest.Subject, emailSendRequest);
    }
}

public class BratalorLegacyEmailer : IBratalorLegacyEmailer
{
    private readonly Outbox outbox;

    public BratalorLegacyEmailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// There is no recipient check here. The separate fields travel together as one
    /// anonymous-object payload.
    /// </summary>
    public Task SendAsync(IEnumerable<string> to, string subject, string body, bool isHtmlBody, string replyToEmail, string replyToName,
        string fileName, string base64FileContent, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("Email", string.Join(",", to), subject, new { body, isHtmlBody, replyToEmail, replyToName, fileName, base64FileContent });
}

public class Texter : ITexter
{
    private readonly Outbox outbox;

    public Texter(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// SMS has no subject, so null is passed. The phone number is sent as given, without
    /// normalisation.
    /// </summary>
    public Task SendAsync(string toPhone, string text, CancellationToken cancellationToken = default) => outbox.SendAsync("Sms", toPhone, null, text);
}

public class TeamsMessageSender : ITeamsMessageSender
{
    private readonly Outbox outbox;

    public TeamsMessageSender(Outbox outbox)
    {
        this.outbox = outbox;
    }

    /// <summary>
    /// The level's enum name fills the target position and the context fills the subject position.
    /// </summary>
    public Task SendAsync(string context, TeamsMessageLevelEnum level, string message, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("Teams", level.ToString(), context, message);

    /// <summary>
    /// Serialises the object to indented JSON and sends it through SendAsync, so both methods use
    /// the same channel and layout.
    /// </summary>
    public Task SendObjectAsJsonAsync(string context, TeamsMessageLevelEnum level, object message, CancellationToken cancellationToken = default) =>
        SendAsync(context, level, JsonConvert.SerializeObject(message, Formatting.Indented), cancellationToken);
}

/// <summary>Gives each long URL a short one under Insights:UrlShortener:BaseUrl (the same one when asked again).</summary>
public class UrlShortener : IUrlShortener
{
    private readonly Outbox outbox;
    private readonly string baseUrl;
    /// <summary>
    /// Exists only for the life of this instance. Every access locks on the map itself.
    /// </summary>
    private readonly Dictionary<string, string> shortUrls = new();

    public UrlShortener(Outbox outbox, IConfiguration configuration)
    {
        this.outbox = outbox;
        // When the setting is missing, baseUrl stays null and every short URL starts with /.
        baseUrl = configuration["Insights:UrlShortener:BaseUrl"];
    }

    public async Task<string> ShortenAsync(string url, CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrEmpty(url);
        string shortUrl;
        lock (shortUrls)
        {
            // A URL seen before returns its existing short URL without another outbox send.
            if (shortUrls.TryGetValue(url, out shortUrl))
                return shortUrl;
            // The code is the map's size plus one, written in lower-case hex. The first URL gets
            // /1, the tenth /a and the sixteenth /10.
            shortUrls[url] = shortUrl = $"{baseUrl?.TrimEnd('/')}/{shortUrls.Count + 1:x}";
        }

        // The send happens outside the lock. The entry is already recorded, so if this send
        // throws, a later call for the same URL returns the code without sending again.
        await outbox.SendAsync("UrlShortener", shortUrl, null, url);
        return shortUrl;
    }
}
