/*
 * A text translation export run: Input is marked Required, while Progress has no such mark and may
 * be null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models
{
    public class TextTranslationExportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public TextTranslationExportOrchestrationInputModel Input { get; set; }

        public TextTranslationExportOrchestrationProgressModel Progress { get; set; }
    }
}
