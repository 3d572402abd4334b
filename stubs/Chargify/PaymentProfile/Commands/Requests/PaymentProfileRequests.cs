// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.PaymentProfile.Commands.Requests;

public class PaymentProfileCreateRequest
{
    public long CustomerId { get; set; }
    public string ChargifyToken { get; set; }
    public string FullNumber { get; set; }
    public int? ExpirationMonth { get; set; }
    public int? ExpirationYear { get; set; }
    public string Cvv { get; set; }
    public string CardType { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string GatewayHandle { get; set; }
    public string BillingAddress { get; set; }
    public string BillingAddress2 { get; set; }
    public string BillingCity { get; set; }
    public string BillingState { get; set; }
    public string BillingZip { get; set; }
    public string BillingCountry { get; set; }
}

public class PaymentProfileRemoveRequest
{
    public long? SubscriptionId { get; set; }
}
