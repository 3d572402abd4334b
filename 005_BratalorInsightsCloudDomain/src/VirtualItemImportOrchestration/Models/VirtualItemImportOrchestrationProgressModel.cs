/*
 * Counts from one process step; when no row throws, Added plus Skipped equals the rows read.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models
{
    public class VirtualItemImportOrchestrationProgressModel
    {
        [Required]
        public int Added { get; set; }

        [Required]
        public int Skipped { get; set; }
    }
}
