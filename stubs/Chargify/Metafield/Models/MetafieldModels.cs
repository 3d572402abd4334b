// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Metafield.Models;

public class MetafieldModel
{
    public string ResourceType { get; set; }
    public string Name { get; set; }
    public string InputType { get; set; }
    public List<string> Enum { get; set; } = new();
    public MetafieldScopeModel Scope { get; set; }
}

public class MetafieldScopeModel
{
    public bool Csv { get; set; }
    public bool Invoices { get; set; }
    public bool Statements { get; set; }
    public bool Portal { get; set; }
}
