/*
 * Holds run input: an optional date to check on or after, and an optional string that is null by
 * default.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

public class CustomerMetricSyncOrchestrationInputModel
{
    public CustomerMetricSyncOrchestrationInputModel()
    {
        CheckForCustomerIdsNotFoundInSalesforceIn = null;
    }

    public DateTime? CheckOnOrAfter { get; set; }

    public string? CheckForCustomerIdsNotFoundInSalesforceIn { get; set; }
}
