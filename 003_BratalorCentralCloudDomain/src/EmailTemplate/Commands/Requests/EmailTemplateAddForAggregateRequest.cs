/*
 * Holds the data the aggregate constructor validates when a template is added. The handler fills
 * Placeholders from the subject and body, not from the caller.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateAddForAggregateRequest : IEmailTemplateRequest
    {
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
        public IEnumerable<string> Placeholders { get; set; }
    }
}
