/*
 * Content given to the aggregate constructor on add: subject and body, both marked Required, and
 * placeholder keys derived by the handler, which the aggregate checks against the subject and
 * body.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateAddForAggregateRequest : IEmailTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public IEnumerable<string> Placeholders { get; set; }
    }
}
