// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): a street address held by an aggregate.
using Bratalor.Address.Domain.Common.Models;

namespace Bratalor.Address.Domain.Common.Aggregate.ValueObjects;

public class StreetAddressValueObject
{
    private StreetAddressValueObject() { }

    public StreetAddressValueObject(StreetAddressModel model)
    {
        Line1 = model.Line1;
        Line2 = model.Line2;
        City = model.City;
        Subdivision = model.Subdivision;
        PostalCode = model.PostalCode;
        Country = model.Country;
    }

    public string Line1 { get; private set; }
    public string Line2 { get; private set; }
    public string City { get; private set; }
    public string Subdivision { get; private set; }
    public string PostalCode { get; private set; }
    public string Country { get; private set; }
}
