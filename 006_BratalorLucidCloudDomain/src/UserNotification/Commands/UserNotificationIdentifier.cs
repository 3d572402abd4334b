/*
 * Identifies one notification by the owning user id and the notification id, with the ETag
 * inherited from AggregateIdentifier. The create handler uses the parameterless constructor and
 * fills in Id after the generator runs.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands
{
    public class UserNotificationIdentifier : AggregateIdentifier
    {
        public UserNotificationIdentifier()
        {
        }

        public UserNotificationIdentifier(string userId, string id)
        {
            UserId = userId;
            Id = id;
        }

        public UserNotificationIdentifier(string userId, string id, string eTag)
        {
            UserId = userId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Users")]
        public string UserId { get; set; }

        /// <summary>
        /// Sealed override, so further subclasses cannot override Id again.
        /// </summary>
        [Identifier("UserNotifications")]
        public override sealed string Id { get; set; }
    }
}
