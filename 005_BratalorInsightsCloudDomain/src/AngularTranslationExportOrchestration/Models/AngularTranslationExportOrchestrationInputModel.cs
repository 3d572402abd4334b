/*
 * Input for an Angular translation export: the Angular program id and the language ids to export,
 * both marked Required for validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models
{
    public class AngularTranslationExportOrchestrationInputModel
    {
        [Required]
        public string AngularProgramId { get; set; }
        [Required]
        public IEnumerable<string> LanguageIds { get; set; }
    }
}
