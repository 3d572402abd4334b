// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Invoice.Models;

public enum InvoiceDateFieldEnum { Created, CreatedAt, DueDate, IssueDate }

public class InvoiceModel
{
    public string Uid { get; set; }
    public string Number { get; set; }
    public long SubscriptionId { get; set; }
    public long CustomerId { get; set; }
    public CustomerSummaryModel Customer { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public string Currency { get; set; }
    public string Status { get; set; }
    public decimal SubtotalAmount { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal? TaxAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal CreditAmount { get; set; }
    public decimal RefundAmount { get; set; }
    /// <summary>What is still to pay: the total less credits and applied payments.</summary>
    public decimal DueAmount => TotalAmount - CreditAmount - (Payments?.Sum(p => p.AppliedAmount) ?? 0);
    public List<LineItemModel> LineItems { get; set; } = new();
    public AddressModel BillingAddress { get; set; }
    public AddressModel ShippingAddress { get; set; }
    public List<InvoiceCustomFieldModel> CustomFields { get; set; } = new();
    public List<InvoicePaymentModel> Payments { get; set; } = new();
    public List<InvoiceRefundModel> Refunds { get; set; } = new();
}

public class CustomerSummaryModel
{
    public long ChargifyId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Organization { get; set; }
}

public class AddressModel
{
    public string Street { get; set; }
    public string Line2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
}

public class LineItemModel
{
    public string Uid { get; set; }
    public string Title { get; set; }
    public long? ProductId { get; set; }
    public long? ComponentId { get; set; }
    public long PricePointId { get; set; }
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal SubtotalAmount { get; set; }
    public DateTime PeriodRangeStart { get; set; }
    public DateTime PeriodRangeEnd { get; set; }
}

public class InvoiceCustomFieldModel
{
    public string OwnerType { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}

public class InvoicePaymentModel
{
    public long TransactionId { get; set; }
    public DateTime TransactionTime { get; set; }
    public decimal OriginalAmount { get; set; }
    public decimal AppliedAmount { get; set; }
    public bool Prepayment { get; set; }
    public string Memo { get; set; }
    public string GatewayTransactionId { get; set; }
    public InvoicePaymentMethodModel PaymentMethod { get; set; }
}

public class InvoicePaymentMethodModel
{
    public string Type { get; set; }
    public string CardBrand { get; set; }
    public string CardExpiration { get; set; }
    public string MaskedCardNumber { get; set; }
}

public class InvoiceRefundModel
{
    public long TransactionId { get; set; }
    public long PaymentId { get; set; }
    public DateTime TransactionTime { get; set; }
    public decimal OriginalAmount { get; set; }
    public decimal AppliedAmount { get; set; }
    public string GatewayTransactionId { get; set; }
    public string Memo { get; set; }
}
