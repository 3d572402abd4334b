/*
 * Caller input for adding a template: just a subject and a body, because the handler derives the
 * placeholders from them.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateAddRequest : IEmailTemplateRequest
    {
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
    }
}
