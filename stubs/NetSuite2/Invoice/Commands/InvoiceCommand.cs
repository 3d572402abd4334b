// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): a command on one invoice.
namespace Bratalor.NetSuite2.Domain.Invoice.Commands;

public class InvoiceIdentifier
{
    public string Id { get; set; }
}

public class InvoiceCommand<TRequest>
{
    public InvoiceCommand(InvoiceIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public InvoiceIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
