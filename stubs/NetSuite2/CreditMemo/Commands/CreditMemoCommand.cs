// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): a command on one credit memo.
namespace Bratalor.NetSuite2.Domain.CreditMemo.Commands;

public class CreditMemoIdentifier
{
    public string Id { get; set; }
}

public class CreditMemoCommand<TRequest>
{
    public CreditMemoCommand(CreditMemoIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public CreditMemoIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
