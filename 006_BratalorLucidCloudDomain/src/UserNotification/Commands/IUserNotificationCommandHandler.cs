/*
 * Declares the commands on a user notification: create it, mark it read, or archive it. Each
 * returns the resulting notification model, and the request type inside the command selects the
 * overload.
 */
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;

public interface IUserNotificationCommandHandler
{
	Task<UserNotificationModel> HandleAsync(UserNotificationCommand<UserNotificationCreateRequest> command,
		CancellationToken cancellationToken = default);

	Task<UserNotificationModel> HandleAsync(UserNotificationCommand<UserNotificationMarkReadRequest> command,
		CancellationToken cancellationToken = default);

	Task<UserNotificationModel> HandleAsync(UserNotificationCommand<UserNotificationArchiveRequest> command,
		CancellationToken cancellationToken = default);
}
