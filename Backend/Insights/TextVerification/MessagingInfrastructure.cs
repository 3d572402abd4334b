// Stand-ins for the outside SMS, URL-shortening and legacy mail services: each keeps what it was asked to send
// in the Outbox (stubs/Outbox) and logs it.
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Newtonsoft.Json.Linq;
using Stubs.Outbox;

namespace Backend.Insights.TextVerification;

public class Texter : ITexter
{
    private readonly Outbox outbox;

    public Texter(Outbox outbox)
    {
        this.outbox = outbox;
    }

    public Task SendAsync(string toPhone, string text, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("sms", toPhone, null, text);
}

/// <summary>Keeps each long URL under a short code (`ShortUrls/{code}`) and answers `{Insights:ShortUrlBase}{code}`.</summary>
public class UrlShortener : IUrlShortener
{
    private readonly Outbox outbox;
    private readonly InsightsStore store;
    private readonly IdSequence ids;
    private readonly string baseUrl;

    public UrlShortener(Outbox outbox, InsightsStore store, IdSequence ids, IConfiguration configuration)
    {
        this.outbox = outbox;
        this.store = store;
        this.ids = ids;
        baseUrl = configuration["Insights:ShortUrlBase"] ?? "https://short.localhost/";
    }

    public async Task<string> ShortenAsync(string url, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new ArgumentNullException(nameof(url));
        var code = Convert.ToString(long.Parse(await ids.NextAsync("ShortUrls")) + 4095, 16);
        store.Insert($"ShortUrls/{code}", new JObject { ["Url"] = url }, null);
        var shortUrl = baseUrl + code;
        await outbox.SendAsync("urlshortener", url, shortUrl);
        return shortUrl;
    }
}

public class BratalorLegacyEmailer : IBratalorLegacyEmailer
{
    private readonly Outbox outbox;

    public BratalorLegacyEmailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    public Task SendAsync(IEnumerable<string> to, string subject, string body, bool isHtmlBody, string replyToEmail, string replyToName,
        string fileName, string base64FileContent, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("legacyemail", string.Join(";", to), subject,
            new { Body = body, IsHtmlBody = isHtmlBody, ReplyToEmail = replyToEmail, ReplyToName = replyToName, FileName = fileName, FileLength = base64FileContent?.Length });
}
