/*
 * Sync orchestration record: the shared orchestration fields plus an optional progress holding run
 * date and changes.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models
{
    public class DistributorProductSyncOrchestrationModel : OrchestrationModel
    {
        public DistributorProductSyncOrchestrationProgressModel Progress { get; set; }
    }
}
