// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metadata.Commands;

public class MetadataCommand<TRequest>
{
    public MetadataCommand(MetadataIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public MetadataIdentifier Identifier { get; }
    public TRequest Request { get; }
}

public class MetadataIdentifier
{
    public string ResourceType { get; set; }
    public long ResourceId { get; set; }
}
