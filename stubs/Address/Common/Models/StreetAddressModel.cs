// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): a street address.
namespace Bratalor.Address.Domain.Common.Models;

public class StreetAddressModel
{
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string City { get; set; }
    public string Subdivision { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
}
