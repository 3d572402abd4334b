/*
 * Holds the data the aggregate's full Apply checks and assigns on change, including the archived
 * flag. The handler sets Placeholders from the scanned subject and body.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeForAggregateRequest : IEmailTemplateRequest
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
