/*
 * Carries a full replacement for a template's subject, bodies, placeholder list and archived flag
 * into Apply, which copies every field, so none can be omitted to keep the stored value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests
{
    public class NotificationTemplateChangeForAggregateRequest : INotificationTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public string HtmlBody { get; set; }

        public IEnumerable<string> Placeholders { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
