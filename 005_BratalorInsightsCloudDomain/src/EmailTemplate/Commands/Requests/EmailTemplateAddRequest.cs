/*
 * Caller-supplied data for adding a template: subject and body, both Required. The handler derives
 * the placeholders and takes the id from the command.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateAddRequest : IEmailTemplateRequest, IAggregateRequest
    {
        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }
    }
}
