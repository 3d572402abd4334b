// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): the country queries.
using Bratalor.Address.Domain.Country.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Address.Domain.Country.Queries;

public interface ICountryQueryHandler
{
    Task<CountryModel> HandleAsync(CountryGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<CountryModel> HandleAsync(CountryGetByNameQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<CountryModel>> HandleAsync(CountryGetAllQuery query, CancellationToken cancellationToken = default);
}
