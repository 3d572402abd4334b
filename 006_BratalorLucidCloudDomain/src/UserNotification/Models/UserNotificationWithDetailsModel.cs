/*
 * Pairs a stored notification with its template as rendered in a requested target format.
 */
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Models
{
    public class UserNotificationWithDetailsModel
    {
        public NotificationTemplatePopulatedModel PopulatedNotificationTemplate { get; set; }
        public UserNotificationModel UserNotification { get; set; }
    }
}
