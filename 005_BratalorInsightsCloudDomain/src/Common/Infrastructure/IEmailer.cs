/*
 * Sends one email whose every detail travels in a single EmailSendRequestModel, unlike the legacy
 * emailer's long parameter list.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IEmailer
    {
        Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default);
    }
}
