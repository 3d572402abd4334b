/*
 * The flat read shape of a stored notification. It mirrors the aggregate's properties and adds
 * AggregateInfo and ETag. Repository inserts and updates and the query handler's reader all return
 * it. NotificationTemplate holds the id and version that the query handler renders from.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Models
{
    public class UserNotificationModel : IAggregateModel
    {
        public AggregateInfoModel AggregateInfo { get; set; }
        public bool Archived { get; set; }
        public string Email { get; set; }
        public string ETag { get; set; }
        public string Id { get; set; }
        [Required]
        public string Language { get; set; }
        public NotificationTemplateReferenceModel NotificationTemplate { get; set; }
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        public bool Read { get; set; }
        public bool SendEmail { get; set; }
        /// <summary>
        /// Null when email was not attempted, otherwise the outcome of the send.
        /// </summary>
        public bool? SendEmailSuccessful { get; set; }
        public bool SendPush { get; set; }
        /// <summary>
        /// Null when push was not requested, otherwise whether any device received it.
        /// </summary>
        public bool? SendPushSuccessful { get; set; }
        public string UserId { get; set; }
    }
}
