/*
 * Carries what the aggregate constructor needs to create a template: a required subject and body,
 * an optional HTML body, and the placeholder list the handler computes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests
{
    public class NotificationTemplateAddForAggregateRequest : INotificationTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public string HtmlBody { get; set; }

        public IEnumerable<string> Placeholders { get; set; }
    }
}
