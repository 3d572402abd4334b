/*
 * Input from the caller for creating a notification. The command handler checks and resolves it,
 * then turns it into a UserNotificationCreateForAggregateRequest.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests
{
    public class UserNotificationCreateRequest : IUserNotificationRequest
    {
        [Required]
        public string NotificationTemplateId { get; set; }
        /// <summary>
        /// When it has a value, that exact template version is fetched. When it is null, the
        /// template is fetched by id alone.
        /// </summary>
        public int? NotificationTemplateVersion { get; set; }
        /// <summary>
        /// When not empty, it must pass EmailValidator, and it replaces the user's stored address.
        /// </summary>
        public string EmailOverride { get; set; }
        public string ToName { get; set; }
        [Required]
        public bool SendEmail { get; set; }
        [Required]
        public bool SendPush { get; set; }
        /// <summary>
        /// The handler sets it to "en" when it is null or empty.
        /// </summary>
        public string Language { get; set; }
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
    }
}
