// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the customer refund record.
using Bratalor.NetSuite2.Domain.Common.Models;

namespace Bratalor.NetSuite2.Domain.CustomerRefund.Models;

public class CustomerRefundModel
{
    public NsResourceModel Customer { get; set; }
    public NsResourceModel Subsidiary { get; set; }
    public NsResourceModel Currency { get; set; }
    public NsResourceModel PaymentOption { get; set; }
    public DateTime? TranDate { get; set; }
    public string Memo { get; set; }
    public string Custbody_chargify_invoice_id { get; set; }
    public List<CustomerRefundApplyElementModel> Apply { get; set; }
}

public class CustomerRefundApplyElementModel
{
    public NsResourceModel Doc { get; set; }
    public double Amount { get; set; }
    public string Type { get; set; }
    public bool Apply { get; set; }
}
