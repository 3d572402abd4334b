// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): flags a partner as synced to Chargify.
namespace Bratalor.Salesforce.Domain.Partner.Commands.Requests;

public class PartnerChangeSyncedToChargifyRequest
{
    public bool SyncedToChargify { get; set; }
}

/// <summary>How the partner is paid: the method (ACH, PayPal), tax id and the method's details.</summary>
public class PartnerChangePaymentRequest
{
    public string PaymentMethod { get; set; }
    public string TaxIdNumber { get; set; }
    public string PaymentEmail { get; set; }
    public string AchBankName { get; set; }
    public string AchAccountNumber { get; set; }
    public string AchRoutingNumber { get; set; }
}
