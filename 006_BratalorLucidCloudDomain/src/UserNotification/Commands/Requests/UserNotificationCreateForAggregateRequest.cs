/*
 * Holds the values the command handler has already worked out, which the aggregate constructor
 * copies. These are the resolved template id and version, the requested channels and their
 * outcomes, the placeholders, the language and the email actually used.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests
{
    public class UserNotificationCreateForAggregateRequest : IUserNotificationRequest
    {
        [Required]
        public NotificationTemplateReferenceModel NotificationTemplate { get; set; }
        [Required]
        public bool SendEmail { get; set; }
        [Required]
        public bool SendPush { get; set; }
        /// <summary>
        /// Null when that channel was not tried. True or false once a send was attempted.
        /// </summary>
        public bool? SendPushSuccessful { get; set; }
        public bool? SendEmailSuccessful { get; set; }
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        [Required]
        public string Language { get; set; }
        /// <summary>
        /// Null when no email was attempted.
        /// </summary>
        public string Email { get; set; }
    }
}
