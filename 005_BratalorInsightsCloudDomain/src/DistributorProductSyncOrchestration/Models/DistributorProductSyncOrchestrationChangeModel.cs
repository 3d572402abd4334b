/*
 * Result of one stock sync: the distributor and the counts of products updated, skipped and loaded
 * in total.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models
{
    public class DistributorProductSyncOrchestrationChangeModel
    {
        /// <summary>
        /// All counts start at zero. An early return with no external data therefore reports zeros
        /// and leaves DistributorId null.
        /// </summary>
        public DistributorProductSyncOrchestrationChangeModel()
        {
            Updated = 0;
            Skipped = 0;
            Total = 0;
        }

        [Required]
        public string DistributorId { get; set; }
        
        [Required]
        public int Updated { get; set; }
        
        [Required]
        public int Skipped { get; set; }
        
        [Required]
        public int Total { get; set; }
    }
}
