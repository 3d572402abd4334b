/*
 * The same lookup as UserNotificationGetByIdQuery, plus the target format the stored template is
 * rendered in.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries
{
    public class UserNotificationGetByIdWithDetailsQuery
    {
        [Required]
        public string UserId { get; set; }
        [Identifier("UserNotifications")]
        public string Id { get; set; }
        [Required]
        public NotificationTargetEnum Target { get; set; }
    }
}
