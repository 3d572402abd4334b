/*
 * Carries a single Full flag for creating the sync orchestration, defaulting to false.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

public class CustomerMetricSyncOrchestrationCreateInputModel
{
    public CustomerMetricSyncOrchestrationCreateInputModel()
    {
        Full = false;
    }

    public bool Full { get; set; }
}
