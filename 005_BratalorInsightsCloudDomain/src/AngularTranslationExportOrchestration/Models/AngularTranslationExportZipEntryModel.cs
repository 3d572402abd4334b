/*
 * One entry of an export zip, holding the directory, language id, property path and value, each
 * marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models
{
    public class AngularTranslationExportZipEntryModel
    {
        [Required]
        public string Directory { get; set; }
        [Required]
        public string LanguageId { get; set; }
        [Required]
        public string PropertyPath { get; set; }
        [Required]
        public string Value { get; set; }
    }
}
