// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): creates an invoice.
using Bratalor.NetSuite2.Domain.Invoice.Models;

namespace Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;

public class InvoiceCreateRequest
{
    public InvoiceRecordModel Invoice { get; set; }
}
