/*
 * Input for creating a translation-import orchestration: a single required file stream model.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationCreateInputModel
    {
        [Required]
        public FileStreamModel File { get; set; }


    }
}
