/*
 * Holds the partner id sent as AfterId in each partner listing.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;

public class SalesforcePartnerSyncOrchestrationInputModel
{
    public string AfterPartnerId { get; set; }
}
