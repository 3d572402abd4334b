/*
 * Input for an Excel import: the file stream to read, marked Required, and OverrideEmailTemplates,
 * false by default, which lets rows update stored templates whose subject or body differ.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateImportExcelFileRequest : IEmailTemplateRequest, IAggregateRequest
    {
        public EmailTemplateImportExcelFileRequest()
        {
            this.OverrideEmailTemplates = false;
        }

        [Required]
        public FileStreamModel File { get; set; }

        public bool OverrideEmailTemplates { get; set; }
    }
}
