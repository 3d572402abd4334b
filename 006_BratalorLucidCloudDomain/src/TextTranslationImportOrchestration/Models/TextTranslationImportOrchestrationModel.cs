/*
 * Import orchestration state: the framework's orchestration fields plus the required input and an
 * optional progress record.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public TextTranslationImportOrchestrationInputModel Input { get; set; }

        public TextTranslationImportOrchestrationProgressModel Progress { get; set; }
    }
}
