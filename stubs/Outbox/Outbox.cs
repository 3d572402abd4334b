// Stand-in for the outside messaging services (mail, SMS, Teams, push notifications, URL shortener, machine
// translation, PandaDoc): keeps in memory what the back end asked them to do, and logs it.
using Microsoft.Extensions.Logging;

namespace Stubs.Outbox;

public record OutboxMessage(string Channel, string To, string Subject, object Content, DateTime SentDate);

public class Outbox
{
    private readonly List<OutboxMessage> sent = new();
    private readonly ILogger<Outbox> logger;

    public Outbox(ILogger<Outbox> logger)
    {
        this.logger = logger;
    }

    public IReadOnlyList<OutboxMessage> Sent
    {
        get
        {
            lock (sent)
                return sent.ToList();
        }
    }

    public Task SendAsync(string channel, string to, string subject, object content = null)
    {
        lock (sent)
            sent.Add(new OutboxMessage(channel, to, subject, content, DateTime.UtcNow));
        logger.LogInformation("{Channel} to {To}: {Subject}", channel, to, subject);
        return Task.CompletedTask;
    }
}
