// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): flags a partner as synced to Chargify.
namespace Bratalor.Salesforce.Domain.Partner.Commands.Requests;

public class PartnerChangeSyncedToChargifyRequest
{
    public bool SyncedToChargify { get; set; }
}
