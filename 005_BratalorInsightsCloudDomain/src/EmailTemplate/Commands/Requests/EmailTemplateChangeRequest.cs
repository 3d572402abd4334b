/*
 * Caller-supplied data for changing a template: new subject, body and archived flag. The handler
 * derives the placeholders, and the ETag comes from the identifier.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeRequest : IEmailTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
