/*
 * Input for importing templates from an uploaded file. The constructor sets OverrideEmailTemplates
 * to false, so it stays false unless a caller turns it on.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateImportExcelFileRequest : IEmailTemplateRequest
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
