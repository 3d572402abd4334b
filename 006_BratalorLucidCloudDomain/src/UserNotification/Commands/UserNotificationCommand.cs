/*
 * Ties a user notification identifier to one request type. The constraint allows only
 * IUserNotificationRequest types, and the optional userId goes unchanged to the AggregateCommand
 * base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands
{
    public class UserNotificationCommand<T> : AggregateCommand<UserNotificationIdentifier, T>
        where T : IUserNotificationRequest
    {
        public UserNotificationCommand(UserNotificationIdentifier identifier, T request, string userId = null) : base(
            identifier, request, userId)
        {
        }
    }
}
