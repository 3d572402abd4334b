/*
 * Input for sending a rendered template to the listed recipients. The values and Version are
 * passed on to the render step, which offers no clear-missing option here, so unfilled tokens are
 * removed.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateSendRequest : IEmailTemplateRequest
    {
        public Dictionary<string, string> PlaceholderDictionary { get; set; }
        public int? Version { get; set; }
        [Required]
        public IEnumerable<string> To { get; set; }
        public EmailAttachmentModel Attachment { get; set; }
        
    }
}
