/*
 * Full replacement content for the aggregate's Apply on change and on import override: subject,
 * body, derived placeholder keys and the Archived flag, which Apply always overwrites.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeForAggregateRequest : IEmailTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public IEnumerable<string> Placeholders { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
