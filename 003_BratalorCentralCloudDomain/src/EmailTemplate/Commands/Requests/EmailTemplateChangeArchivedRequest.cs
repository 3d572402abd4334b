/*
 * Input for archiving or restoring a template, applied without touching the subject, body or
 * placeholders.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeArchivedRequest : IEmailTemplateRequest
    {
        [Required]
        public bool Archived { get; set; }
    }
}
