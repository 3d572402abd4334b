// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the invoice record as the invoice import sends it.
using Bratalor.NetSuite2.Domain.Common.Models;

namespace Bratalor.NetSuite2.Domain.Invoice.Models;

public class InvoiceRecordModel
{
    public string Id { get; set; }
    public NsResourceModel Entity { get; set; }
    public DateTime TranDate { get; set; }
    public NsResourceModel Location { get; set; }
    public NsResourceModel Currency { get; set; }
    public string Custbody_chargify_invoice_id { get; set; }
    public string Custbody_chargify_sub_id { get; set; }
    public List<InvoiceRecordItemElementModel> Item { get; set; }
}

public class InvoiceRecordItemElementModel
{
    public NsResourceModel Item { get; set; }
    public string Description { get; set; }
    public double Quantity { get; set; }
    public double Amount { get; set; }
}
