/*
 * Counts reported by an export run; an int always holds a value, so Required here passes even at
 * 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models
{
    public class TextTranslationExportOrchestrationProgressModel
    {
        [Required]
        public int Total { get; set; }

        [Required]
        public int Needed { get; set; }

        [Required]
        public int MachineTranslations { get; set; }
    }
}
