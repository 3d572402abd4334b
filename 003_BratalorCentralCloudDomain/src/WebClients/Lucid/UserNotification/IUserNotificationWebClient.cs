/*
 * Declares the single Lucid call that Central uses to create a user notification. The call takes a
 * command that wraps the create request and returns the created notification model.
 */
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.WebClient.Domain.UserNotification
{
    /// <summary>
    /// The Lucid user notification calls that Central makes.
    /// </summary>
    public interface IUserNotificationWebClient
    {
        Task<UserNotificationModel> HandleAsync(UserNotificationCommand<UserNotificationCreateRequest> command, CancellationToken cancellationToken = default);
    }
}
