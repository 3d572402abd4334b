// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): a subdivision (state, province, region) of a country.
namespace Bratalor.Address.Domain.Subdivision.Models;

public class SubdivisionModel
{
    public string CountryId { get; set; }
    public string Id { get; set; }
    public string Name { get; set; }
    public List<string> AlternativeNames { get; set; }
}
