// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): a command on one customer.
namespace Bratalor.NetSuite2.Domain.Customer.Commands;

public class CustomerIdentifier
{
    public CustomerIdentifier()
    {
    }

    public CustomerIdentifier(string id)
    {
        Id = id;
    }

    public string Id { get; set; }
}

public class CustomerCommand<TRequest>
{
    public CustomerCommand(CustomerIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public CustomerIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
