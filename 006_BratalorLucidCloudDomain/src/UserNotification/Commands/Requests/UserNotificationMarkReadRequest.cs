/*
 * An empty request that selects the Apply overload which sets Read to true.
 */
namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests
{
    public class UserNotificationMarkReadRequest : IUserNotificationRequest
    {
        public UserNotificationMarkReadRequest()
        {
        }
    }
}
