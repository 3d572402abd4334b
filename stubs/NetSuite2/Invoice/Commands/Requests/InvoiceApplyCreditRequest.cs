// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): applies credit memos to an invoice.
using Bratalor.NetSuite2.Domain.CreditMemo.Commands.Requests;

namespace Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;

public class InvoiceApplyCreditRequest
{
    public string InvoiceId { get; set; }
    public string CustomerId { get; set; }
    public List<InvoiceCreditMemoApplyRequest> CreditMemos { get; set; }
}
