/*
 * Looks up one notification by the id of the user who owns it and its own id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries
{
    public class UserNotificationGetByIdQuery
    {
        [Required]
        public string UserId { get; set; }
        [Identifier("UserNotifications")]
        public string Id { get; set; }
    }
}
