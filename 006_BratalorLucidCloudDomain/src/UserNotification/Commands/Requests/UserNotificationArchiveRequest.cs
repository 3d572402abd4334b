/*
 * An empty request whose only role is to pick the Apply overload that sets Archived to true.
 */
namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests
{
    public class UserNotificationArchiveRequest : IUserNotificationRequest
    {
        public UserNotificationArchiveRequest()
        {
        }
    }
}
