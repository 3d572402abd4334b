// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): answers the country queries from the AddressStore.
using Bratalor.Address.Domain.Country.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Address.Domain.Country.Queries;

public class CountryQueryHandler : ICountryQueryHandler
{
    private readonly AddressStore store;

    public CountryQueryHandler(AddressStore store)
    {
        this.store = store;
    }

    public Task<CountryModel> HandleAsync(CountryGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var country = store.Countries.FirstOrDefault(c => string.Equals(c.Id, query.Id, StringComparison.OrdinalIgnoreCase))
            ?? throw new ObjectNotFoundException($"Country {query.Id} not found");
        return Task.FromResult(Copy(country));
    }

    // When several countries match, the first one wins.
    public Task<CountryModel> HandleAsync(CountryGetByNameQuery query, CancellationToken cancellationToken = default)
    {
        var country = Find(query.Name).FirstOrDefault() ?? throw new ObjectNotFoundException($"Country {query.Name} not found");
        return Task.FromResult(Copy(country));
    }

    // A null or empty Name lists every country.
    public Task<PagedResult<CountryModel>> HandleAsync(CountryGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var countries = (string.IsNullOrEmpty(query?.Name) ? store.Countries : Find(query.Name)).Select(Copy).ToList();
        return Task.FromResult(new PagedResult<CountryModel> { Items = countries, Count = countries.Count });
    }

    private IEnumerable<AddressCountry> Find(string name) =>
        name == null ? Enumerable.Empty<AddressCountry>() : store.Countries.Where(c => AddressStore.NameMatches(name, c.Id, c.Name, c.AlternativeNames));

    private static CountryModel Copy(CountryModel country) => new() { Id = country.Id, Name = country.Name };
}
