/*
 * Creation input for a sync run; FullScan is false unless set.
 */
namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models
{
    public class EnglishTextSyncOrchestrationCreateInputModel
    {
        public EnglishTextSyncOrchestrationCreateInputModel()
        {
            FullScan = false;
        }

        public bool FullScan { get; set; }
    }
}
