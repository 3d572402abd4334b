/*
 * Counts of products added and skipped during an import run. Both start at zero and are marked
 * required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models
{
    public class DistributorProductImportOrchestrationProgressModel
    {
        public DistributorProductImportOrchestrationProgressModel()
        {
            Added = 0;
            Skipped = 0;
        }

        [Required]
        public  int  Added { get; set; }
        
        [Required]
        public  int  Skipped { get; set; }
    }
}
