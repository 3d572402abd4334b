/*
 * Declares asynchronous creation of the next notification id for a given user id.
 */
namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;

public interface IUserNotificationIdGenerator
{
	Task<string> GetNextIdAsync(string userId, CancellationToken cancellationToken = default);
}
