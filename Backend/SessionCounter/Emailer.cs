// Stand-in for the mail service: the scan count runner's notifications go to the outbox (kept in memory and logged).
using Bratalor.SessionCounter.Domain.Common.Infrastructure;
using Bratalor.SessionCounter.Domain.Common.Models;
using Stubs.Outbox;

namespace Backend.SessionCounter;

public class Emailer : IEmailer
{
    private readonly Outbox outbox;

    public Emailer(Outbox outbox)
    {
        this.outbox = outbox;
    }

    public Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default) =>
        outbox.SendAsync("email", string.Join(", ", emailSendRequest.To), emailSendRequest.Subject, emailSendRequest.Body);
}
