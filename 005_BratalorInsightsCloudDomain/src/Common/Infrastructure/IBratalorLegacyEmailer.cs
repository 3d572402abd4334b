/*
 * Email-sending contract taking recipients, a subject, a body flagged as HTML or plain, reply-to
 * details, and an optional attachment given as a file name plus base64 text.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IBratalorLegacyEmailer
    {
        Task SendAsync(IEnumerable<string> to, string subject, string body, bool isHtmlBody,
            string replyToEmail, string replyToName,
            string? fileName, string? base64FileContent,
            CancellationToken cancellationToken = default);
    }
}
