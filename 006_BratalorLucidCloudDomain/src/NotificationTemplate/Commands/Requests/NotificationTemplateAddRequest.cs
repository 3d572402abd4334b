/*
 * A caller's request to add a template: a required subject and body plus an optional HTML body;
 * the handler derives the placeholders.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests
{
    public class NotificationTemplateAddRequest : INotificationTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public string HtmlBody { get; set; }
    }
}
