/*
 * Carries a single flag, OverrideEmailTemplates, which is false unless it is set.
 */
namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateImportExcelFileForControllerRequest
    {
        public bool OverrideEmailTemplates { get; set; }
    }
}
