// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Chargify.Domain.Metafield.Commands.Requests;

public class MetafieldChangeRequest
{
    public string CurrentName { get; set; }
    public string Name { get; set; }
    public MetafieldScopeModel Scope { get; set; }
    public string InputType { get; set; }
    public List<string> Enum { get; set; }
}
