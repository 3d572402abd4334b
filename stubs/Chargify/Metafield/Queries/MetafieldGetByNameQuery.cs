// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metafield.Queries;

public class MetafieldGetByNameQuery
{
    public string ResourceType { get; set; }
    public string Name { get; set; }
}
