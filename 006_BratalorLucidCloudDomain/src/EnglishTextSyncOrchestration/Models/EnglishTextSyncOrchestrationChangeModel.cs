/*
 * Counts, for one English text type, how many texts a sync added, updated, removed or skipped;
 * every count starts at zero.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationChangeModel
    {
        public EnglishTextSyncOrchestrationChangeModel()
        {
            Added = 0;
            Updated = 0;
            Removed = 0;
            Skipped = 0;
        }

        public EnglishTextTypeEnum Type { get; set; }

        public int Added { get; set; }

        public int Updated { get; set; }

        public int Removed { get; set; }

        public int Skipped { get; set; }
    }
}
