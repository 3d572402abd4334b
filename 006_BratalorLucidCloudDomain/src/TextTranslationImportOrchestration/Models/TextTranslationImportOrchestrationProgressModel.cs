/*
 * Counts for an import run, all starting at zero. Nothing in this type ties Total to Added,
 * Updated and Skipped. Any relation between them has to be kept by the code that fills them in.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationProgressModel 
    {
        public TextTranslationImportOrchestrationProgressModel()
        {
            Added = 0;
            Updated = 0;
            Skipped = 0;
            Total = 0;
        }

        [Required]
        public int Total { get; set; }

        [Required]
        public int Added { get; set; }

        [Required]
        public int Updated { get; set; }

        [Required]
        public int Skipped { get; set; }
    }
}
