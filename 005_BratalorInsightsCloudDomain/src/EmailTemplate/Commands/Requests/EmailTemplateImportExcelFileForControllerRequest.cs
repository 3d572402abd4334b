/*
 * Holds only the import's override flag, without the file.
 */
namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests
{
    public class EmailTemplateImportExcelFileForControllerRequest
    {
        public bool OverrideEmailTemplates { get; set; }
    }
}
