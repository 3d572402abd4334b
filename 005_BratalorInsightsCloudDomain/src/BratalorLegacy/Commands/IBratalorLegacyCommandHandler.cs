/*
 * Declares one asynchronous operation that sends an email from a legacy send-email request and
 * returns no result.
 */
using Bratalor.Insights.Cloud.Domain.BratalorLegacy.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.BratalorLegacy.Commands;

public interface IBratalorLegacyCommandHandler
{
    Task SendEmailAsync(
        BratalorLegacySendEmailRequest request,
        CancellationToken cancellationToken = default);
}
