/*
 * Wraps a list query with a target format. The handler runs the inner query and renders each
 * result in that format.
 */
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries
{
    [Identifier("UserNotifications")]
    public class UserNotificationGetAllWithDetailsQuery
    {
        [Required]
        public UserNotificationGetAllQuery? Query { get; set; }
        [Required]
        public NotificationTargetEnum Target { get; set; }
    }
}
