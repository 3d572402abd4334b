// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the credit memo create request and the credit a memo gives an invoice.
using Bratalor.NetSuite2.Domain.CreditMemo.Models;

namespace Bratalor.NetSuite2.Domain.CreditMemo.Commands.Requests;

public class CreditMemoCreateRequest
{
    public CreditMemoModel CreditMemo { get; set; }
}

public class InvoiceCreditMemoApplyRequest
{
    public string CreditMemoId { get; set; }
    public double Amount { get; set; }
}
