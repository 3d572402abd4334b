/*
 * Orchestration record for a translation import. It extends the shared orchestration model with a
 * required input and an optional progress model.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public TextTranslationImportOrchestrationInputModel Input { get; set; }
        public TextTranslationImportOrchestrationProgressModel Progress { get; set; }
    }
}
