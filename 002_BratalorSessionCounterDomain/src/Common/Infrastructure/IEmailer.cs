/*
 * Sends one email request asynchronously. The cancellation token is optional and defaults to none.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.Common.Models;

namespace Bratalor.SessionCounter.Domain.Common.Infrastructure
{
    public interface IEmailer
    {
        Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default);
    }
}
