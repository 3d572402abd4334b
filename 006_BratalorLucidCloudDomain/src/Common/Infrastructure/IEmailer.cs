/*
 * Sends one email described by an EmailSendRequestModel, asynchronously and cancellably.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IEmailer
{
    Task SendAsync(EmailSendRequestModel emailSendRequest, CancellationToken cancellationToken = default);
}
