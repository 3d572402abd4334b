/*
 * A caller's change request: it resends the subject, body and optional HTML body with the archived
 * flag, which is false when not set.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests
{
    public class NotificationTemplateChangeRequest : INotificationTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public string HtmlBody { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
