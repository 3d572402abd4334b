// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Site.Models;

public class SiteModel
{
    public string Currency { get; set; }
    public List<string> NonPrimaryCurrencies { get; set; } = new();
}
