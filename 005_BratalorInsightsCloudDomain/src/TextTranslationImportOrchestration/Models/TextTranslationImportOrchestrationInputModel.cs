/*
 * The language and file id an import orchestration runs on; both are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationInputModel
    {
        [Required]
        public string Language { get; set; }

        [Required]
        public string FileId { get; set; }
    }
}
