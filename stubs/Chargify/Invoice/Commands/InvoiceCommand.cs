// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Invoice.Commands;

public class InvoiceCommand<TRequest>
{
    public InvoiceCommand(InvoiceIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public InvoiceIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class InvoiceIdentifier
{
    public string Id { get; set; }
}
