/*
 * Caller input for a full change. The identifier must carry an ETag, and the placeholders are
 * recomputed from the new subject and body.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeRequest : IEmailTemplateRequest
    {
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}
