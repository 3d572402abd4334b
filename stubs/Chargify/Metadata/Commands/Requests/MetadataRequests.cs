// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metadata.Commands.Requests;

public class MetadataChangeRequest
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public class MetadataBulkChangeRequest
{
    public List<MetadataChangeRequest> ChangeRequests { get; set; } = new();
}

public class MetadataBulkRemoveRequest
{
    public List<string> Names { get; set; } = new();
}
