// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): a command on one partner.
namespace Bratalor.Salesforce.Domain.Partner.Commands;

public class PartnerIdentifier
{
    public string Id { get; set; }
}

public class PartnerCommand<TRequest>
{
    public PartnerCommand(PartnerIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public PartnerIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
