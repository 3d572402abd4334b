// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): what applying credit to an invoice took from each memo.
namespace Bratalor.NetSuite2.Domain.Invoice.Models;

public class InvoiceApplyCreditResponseModel
{
    public string InvoiceId { get; set; }
    public List<InvoiceAppliedCreditMemoModel> AppliedCreditMemos { get; set; } = new();
}

public class InvoiceAppliedCreditMemoModel
{
    public string CreditMemoId { get; set; }
    public double Amount { get; set; }
}
