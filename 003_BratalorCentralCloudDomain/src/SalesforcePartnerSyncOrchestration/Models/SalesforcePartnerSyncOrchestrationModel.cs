/*
 * Extends the orchestration model with a progress record of skipped and updated counts.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

public class SalesforcePartnerSyncOrchestrationModel : OrchestrationModel
{
    public SalesforcePartnerSyncOrchestrationProgressModel Progress { get; set; }
}
