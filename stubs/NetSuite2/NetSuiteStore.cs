// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the records the code creates (customers, invoices, customer payments, credit memos, refunds, credit applied to invoices), kept in memory.
using Bratalor.NetSuite2.Domain.CreditMemo.Models;
using Bratalor.NetSuite2.Domain.Customer.Models;
using Bratalor.NetSuite2.Domain.CustomerPayment.Models;
using Bratalor.NetSuite2.Domain.CustomerRefund.Models;
using Bratalor.NetSuite2.Domain.Invoice.Models;

namespace Bratalor.NetSuite2.Domain;

public class NetSuiteStore
{
    private int lastId;

    public object Lock { get; } = new();

    public Dictionary<string, CustomerModel> Customers { get; } = new();

    public Dictionary<string, CreditMemoModel> CreditMemos { get; } = new();

    public Dictionary<string, CustomerRefundModel> CustomerRefunds { get; } = new();

    public List<InvoiceApplyCreditResponseModel> InvoiceCredits { get; } = new();

    public Dictionary<string, InvoiceRecordModel> Invoices { get; } = new();

    public Dictionary<string, CustomerPaymentModel> CustomerPayments { get; } = new();

    public string NewId() => Interlocked.Increment(ref lastId).ToString();

    // Credit left on a memo: its items less what invoices and refunds have taken from it.
    public double GetUnusedAmount(string creditMemoId)
    {
        var memo = CreditMemos[creditMemoId];
        double total = memo.Item?.Sum(i => i.Amount) ?? 0;
        double applied = InvoiceCredits.SelectMany(i => i.AppliedCreditMemos).Where(a => a.CreditMemoId == creditMemoId).Sum(a => a.Amount);
        double refunded = CustomerRefunds.Values.SelectMany(r => r.Apply ?? new()).Where(a => a.Apply && a.Doc?.Id == creditMemoId).Sum(a => a.Amount);
        return total - applied - refunded;
    }
}
