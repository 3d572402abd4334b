// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Chargify.Domain.Subscription.Commands.Requests;

public class SubscriptionCreateRequest
{
    public long? CustomerId { get; set; }
    public SubscriptionCustomerCreateRequest CustomerAttributes { get; set; }
    public long? ProductId { get; set; }
    public string ProductHandle { get; set; }
    public long? ProductPricePointId { get; set; }
    public long? PaymentProfileId { get; set; }
    public SubscriptionCreditCardCreateRequest CreditCardAttributes { get; set; }
    public List<SubscriptionComponentCreateRequest> Components { get; set; }
    public IEnumerable<string> CouponCodes { get; set; }
    public Dictionary<string, string> Metafields { get; set; }
    public string Currency { get; set; }
    public string PaymentCollectionMethod { get; set; }
    public DateTime? PreviousBillingAt { get; set; }
    public DateTime? NextBillingAt { get; set; }
    public DateTime? CanceledAt { get; set; }
}

public class SubscriptionCustomerCreateRequest
{
    public string Reference { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
}

public class SubscriptionCreditCardCreateRequest
{
    public string ChargifyToken { get; set; }
    public string GatewayHandle { get; set; }
}

public class SubscriptionComponentCreateRequest
{
    public long ComponentId { get; set; }
    public long PricePointId { get; set; }
    public decimal AllocatedQuantity { get; set; }
}

public class SubscriptionCreatePreviewRequest
{
    public SubscriptionCreateRequest Request { get; set; }
}

public class SubscriptionPreviewRenewalRequest
{
}

/// <summary>Central also takes it as its own subscription request.</summary>
public class SubscriptionCancelRequest : IAggregateRequest
{
    public bool CancelAtEndOfPeriod { get; set; }
    public string CancellationMessage { get; set; }
    public string ReasonCode { get; set; }
}

/// <summary>Central also takes it as its own subscription request.</summary>
public class SubscriptionCancelDelayedCancellationRequest : IAggregateRequest
{
}

public class SubscriptionReactivateRequest
{
    public bool Resume { get; set; }
    public bool PreserveBalance { get; set; }
    public bool UseCreditsAndPrepayments { get; set; }
}

public class SubscriptionHoldRequest
{
}

public class SubscriptionChangePaymentProfileRequest
{
    public long PaymentProfileId { get; set; }
}

public class SubscriptionChangePaymentCollectionMethodRequest
{
    public string PaymentCollectionMethod { get; set; }
}

public class SubscriptionCreatePrepaymentRequest
{
    public decimal Amount { get; set; }
    public long PaymentProfileId { get; set; }
    public string Method { get; set; }
    public string Details { get; set; }
    public string Memo { get; set; }
}

public class SubscriptionIssueServiceCreditRequest
{
    public decimal Amount { get; set; }
    public string Memo { get; set; }
}

public class SubscriptionChangeNextBillingDateRequest
{
    public DateTime NextBillingAt { get; set; }
}

public class SubscriptionAllocateComponentRequest
{
    public long ComponentId { get; set; }
    public decimal Quantity { get; set; }
}
