// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): a country.
namespace Bratalor.Address.Domain.Country.Models;

public class CountryModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}
