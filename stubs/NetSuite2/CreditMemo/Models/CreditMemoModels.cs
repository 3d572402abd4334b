// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the credit memo record and its summary row.
using Bratalor.NetSuite2.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.Customer.Models;

namespace Bratalor.NetSuite2.Domain.CreditMemo.Models;

public class CreditMemoModel
{
    public string Id { get; set; }
    public CustomerModel Entity { get; set; }
    public DateTime TranDate { get; set; }
    public List<CreditMemoItemElementModel> Item { get; set; }
    public NsResourceModel Location { get; set; }
    public NsResourceModel Currency { get; set; }
    public string Custbody_chargify_sub_id { get; set; }
}

public class CreditMemoItemElementModel
{
    public NsResourceModel Item { get; set; }
    public double Amount { get; set; }
}

public class CreditMemoSummaryModel
{
    public string Id { get; set; }
    public double? ForeignPaymentAmountUnUsed { get; set; }
    public string Custbody_chargify_sub_id { get; set; }
    public DateTime TranDate { get; set; }
}
