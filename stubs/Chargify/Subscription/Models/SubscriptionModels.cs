// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Product.Models;

namespace Bratalor.Chargify.Domain.Subscription.Models;

public enum SubscriptionDateFieldEnum { Created, Created_At, Updated, Updated_At }

public class SubscriptionModel
{
    public long Id { get; set; }
    public string State { get; set; }
    public CustomerModel Customer { get; set; }
    public ProductModel Product { get; set; }
    public long ProductPricePointId { get; set; }
    public long ProductPriceInCents { get; set; }
    public long CurrentBillingAmountInCents { get; set; }
    public string Currency { get; set; }
    public SubscriptionCreditCardModel CreditCard { get; set; }
    public string PaymentType { get; set; }
    public string PaymentCollectionMethod { get; set; }
    public int? NetTerms { get; set; }
    public long BalanceInCents { get; set; }
    public long CreditBalanceInCents { get; set; }
    public long PrepaymentBalanceInCents { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? ActivatedAt { get; set; }
    public DateTime? CurrentPeriodStartedAt { get; set; }
    public DateTime? CurrentPeriodEndsAt { get; set; }
    public DateTime? OnHoldAt { get; set; }
    public DateTime? CanceledAt { get; set; }
    public bool? CancelAtEndOfPeriod { get; set; }
    public DateTime? DelayedCancelAt { get; set; }
    public string CancellationMessage { get; set; }
    public string ReasonCode { get; set; }
}

public class SubscriptionCreditCardModel
{
    public long Id { get; set; }
    public string PaymentType { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MaskedCardNumber { get; set; }
    public string CardType { get; set; }
    public int ExpirationMonth { get; set; }
    public int ExpirationYear { get; set; }
    public string GatewayHandle { get; set; }
    public string BillingAddress { get; set; }
    public string BillingAddress2 { get; set; }
    public string BillingCity { get; set; }
    public string BillingState { get; set; }
    public string BillingZip { get; set; }
    public string BillingCountry { get; set; }
}

public class SubscriptionComponentModel
{
    public long SubscriptionId { get; set; }
    public long ComponentId { get; set; }
    public long PricePointId { get; set; }
    public decimal AllocatedQuantity { get; set; }
    public bool Enabled { get; set; }
}

public class SubscriptionPreviewModel
{
    public SubscriptionBillingManifestModel CurrentBillingManifest { get; set; }
}

public class SubscriptionBillingManifestModel
{
    public long SubtotalInCents { get; set; }
    public long TotalDiscountInCents { get; set; }
    public long TotalTaxInCents { get; set; }
    public long TotalInCents { get; set; }
}

public class SubscriptionRenewalPreviewModel
{
    public long SubtotalInCents { get; set; }
    public long TotalDiscountInCents { get; set; }
    public long TotalTaxInCents { get; set; }
    public bool UncalculatedTaxes { get; set; }
    public long TotalInCents { get; set; }
    public long TotalAmountDueInCents { get; set; }
}
