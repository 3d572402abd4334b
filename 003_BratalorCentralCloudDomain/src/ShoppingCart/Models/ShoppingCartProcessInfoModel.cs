using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Models;

/// <summary>
/// The checkout of a cart: its status, the payment used and what it created; Duration runs to now
/// while it is open.
/// </summary>
public class ShoppingCartProcessInfoModel
{
    public ProcessStatusEnum Status { get; set; }
    public ErrorModel Error { get; set; }
    public string PaymentProfileId { get; set; }
    public string PaymentToken { get; set; }
    public string GatewayHandle { get; set; }
    public ShoppingCartProcessInfoStrongCustomerAuthenticationModel StrongCustomerAuthentication { get; set; }
    public string CustomerId { get; set; }
    public string SubscriptionId { get; set; }
    public string InvoiceId { get; set; }
    public string InvoiceNumber { get; set; }
    public CreditCardSummaryModel CreditCardSummary { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public TimeSpan Duration { get; set; }
}
