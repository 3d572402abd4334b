/*
 * Holds import progress as four integer counts (added, updated, skipped and a total), each marked
 * Required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models
{
    public class TextTranslationImportOrchestrationProgressModel
    {
        /// <summary>
        /// Starts all four counts at zero, so a new model reports no progress.
        /// </summary>
        public TextTranslationImportOrchestrationProgressModel ( )
        {
            this.Added = 0;
            this.Updated = 0 ;
            this.Skipped = 0 ;
            this.Total = 0 ;
        }

        /// <summary>
        /// Nothing in this class ties Total to the sum of the other three counts.
        /// </summary>
        [Required]
        public int Total { get; set ; }

        [Required]
        public int Added { get; set ; }

        [Required]
        public int Updated { get ; set ; }

        [Required]
        public int Skipped { get ; set ; }
    }
}
