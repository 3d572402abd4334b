/*
 * Sends one email described by an EmailSendRequestModel. The task returns no value, so failure
 * shows only as a faulted task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IEmailer
{
    Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default);
}
