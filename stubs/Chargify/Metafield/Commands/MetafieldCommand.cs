// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metafield.Commands;

public class MetafieldCommand<TRequest>
{
    public MetafieldCommand(MetafieldIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public MetafieldIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class MetafieldIdentifier
{
    public string ResourceType { get; set; }
}
