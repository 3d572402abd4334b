// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): checks a street address against the known countries and subdivisions and writes their names in full.
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Address.Domain.Common.Validators;

public class StreetAddressValidator
{
    private readonly ICountryQueryHandler countryQueryHandler;
    private readonly ISubdivisionQueryHandler subdivisionQueryHandler;

    public StreetAddressValidator(ICountryQueryHandler countryQueryHandler, ISubdivisionQueryHandler subdivisionQueryHandler)
    {
        this.countryQueryHandler = countryQueryHandler;
        this.subdivisionQueryHandler = subdivisionQueryHandler;
    }

    // Valid when Line1, City and Country are given and the country and subdivision are known; the address itself is left as is.
    public async Task<bool> IsValidAsync(StreetAddressModel address, CancellationToken cancellationToken = default)
    {
        if (address == null)
            return false;

        try
        {
            var copy = new StreetAddressModel { Line1 = address.Line1, Line2 = address.Line2, City = address.City, Subdivision = address.Subdivision, PostalCode = address.PostalCode, Country = address.Country };
            await NormalizeAndValidateAsync(copy, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (Exception ex) when (ex is ArgumentException || ex is ObjectNotFoundException)
        {
            return false;
        }
    }

    // Blank fields become null; an unknown country or subdivision is dropped.
    public async Task NormalizeAsync(StreetAddressModel address, CancellationToken cancellationToken = default)
    {
        if (address == null)
            return;

        ClearBlanks(address);
        string countryId = null;
        if (address.Country != null)
        {
            try
            {
                var country = await countryQueryHandler.HandleAsync(new CountryGetByNameQuery { Name = address.Country }, cancellationToken).ConfigureAwait(false);
                countryId = country.Id;
                address.Country = country.Name;
            }
            catch (ObjectNotFoundException)
            {
                address.Country = null;
            }
        }

        if (countryId == null)
            address.Subdivision = null;

        if (address.Subdivision != null)
        {
            try
            {
                var subdivision = await subdivisionQueryHandler.HandleAsync(new SubdivisionGetByNameQuery { CountryId = countryId, Name = address.Subdivision }, cancellationToken).ConfigureAwait(false);
                address.Subdivision = subdivision.Name;
            }
            catch (ObjectNotFoundException)
            {
                address.Subdivision = null;
            }
        }
    }

    // Blank fields become null; Line1, City and Country are required, and an unknown country or subdivision throws ObjectNotFoundException.
    public async Task NormalizeAndValidateAsync(StreetAddressModel address, CancellationToken cancellationToken = default)
    {
        if (address == null)
            return;

        ClearBlanks(address);
        Require(address.Line1, nameof(address.Line1));
        Require(address.City, nameof(address.City));
        Require(address.Country, nameof(address.Country));

        var country = await countryQueryHandler.HandleAsync(new CountryGetByNameQuery { Name = address.Country }, cancellationToken).ConfigureAwait(false);
        address.Country = country.Name;

        if (address.Subdivision != null)
        {
            var subdivision = await subdivisionQueryHandler.HandleAsync(new SubdivisionGetByNameQuery { CountryId = country.Id, Name = address.Subdivision }, cancellationToken).ConfigureAwait(false);
            address.Subdivision = subdivision.Name;
        }
    }

    private static void ClearBlanks(StreetAddressModel address)
    {
        address.Line1 = Blank(address.Line1);
        address.Line2 = Blank(address.Line2);
        address.City = Blank(address.City);
        address.Subdivision = Blank(address.Subdivision);
        address.PostalCode = Blank(address.PostalCode);
        address.Country = Blank(address.Country);
    }

    private static string Blank(string value) => string.IsNullOrWhiteSpace(value) ? null : value;

    private static void Require(string value, string name)
    {
        if (value == null)
            throw new ArgumentException($"{name} is required", name);
    }
}
