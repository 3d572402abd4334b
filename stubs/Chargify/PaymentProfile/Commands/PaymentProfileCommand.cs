// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.PaymentProfile.Commands;

public class PaymentProfileCommand<TRequest>
{
    public PaymentProfileCommand(PaymentProfileIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public PaymentProfileIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class PaymentProfileIdentifier
{
    public PaymentProfileIdentifier() { }

    public PaymentProfileIdentifier(long id) => Id = id;

    public long Id { get; set; }
}
