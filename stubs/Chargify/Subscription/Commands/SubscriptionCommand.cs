// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Subscription.Commands;

public class SubscriptionCommand<TRequest>
{
    public SubscriptionCommand(SubscriptionIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public SubscriptionIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class SubscriptionIdentifier
{
    public SubscriptionIdentifier() { }

    public SubscriptionIdentifier(long id) => Id = id;

    public long Id { get; set; }
}
