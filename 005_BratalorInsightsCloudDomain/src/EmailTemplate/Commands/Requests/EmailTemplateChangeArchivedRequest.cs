/*
 * Carries only the archived flag, which the aggregate applies without checking the subject or
 * body.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateChangeArchivedRequest : IEmailTemplateRequest, IAggregateRequest
    {
        [Required]
        public bool Archived { get; set; }
    }
}
