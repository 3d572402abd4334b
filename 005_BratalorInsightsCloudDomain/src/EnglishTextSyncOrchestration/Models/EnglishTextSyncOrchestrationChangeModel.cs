/*
 * Counts of added, updated, removed and skipped texts for one EnglishTextTypeEnum value. The
 * constructor sets every counter to zero, which matches the int defaults.
 */
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationChangeModel
    {
        public EnglishTextSyncOrchestrationChangeModel()
        {
            this.Added = 0;
            this.Updated = 0;
            this.Removed = 0;
            this.Skipped = 0;
        }

        public EnglishTextTypeEnum Type { get; set; }

        public int Added { get; set; }

        public int Updated { get; set; }

        public int Removed { get; set; }

        public int Skipped { get; set; }
    }
}
