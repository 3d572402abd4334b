// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Invoice.Commands.Requests;

public class InvoiceCreatePaymentRequest
{
    public string Type { get; set; }
    public InvoiceCreatePaymentPaymentRequest Payment { get; set; }
}

public class InvoiceCreatePaymentPaymentRequest
{
    public decimal Amount { get; set; }
    public string Memo { get; set; }
    public string Method { get; set; }
    public string Details { get; set; }
}
