// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Customer.Commands;

public class CustomerCommand<TRequest>
{
    public CustomerCommand(CustomerIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public CustomerIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class CustomerIdentifier
{
    public CustomerIdentifier() { }

    public CustomerIdentifier(long id) => Id = id;

    public long Id { get; set; }
}
