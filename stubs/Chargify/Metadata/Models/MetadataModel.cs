// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metadata.Models;

public class MetadataModel
{
    public string ResourceType { get; set; }
    public long ResourceId { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}
