// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): a command on one customer refund.
namespace Bratalor.NetSuite2.Domain.CustomerRefund.Commands;

public class CustomerRefundIdentifier
{
    public string Id { get; set; }
}

public class CustomerRefundCommand<TRequest>
{
    public CustomerRefundCommand(CustomerRefundIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public CustomerRefundIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
