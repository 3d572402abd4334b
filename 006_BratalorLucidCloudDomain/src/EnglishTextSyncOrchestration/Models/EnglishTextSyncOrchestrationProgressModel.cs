/*
 * Progress of a sync run: its run date and the change counts per type.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationProgressModel
    {
        public DateTime? RunDate { get; set; }

        public IEnumerable<EnglishTextSyncOrchestrationChangeModel> Changes { get; set; } = null!;
    }
}
