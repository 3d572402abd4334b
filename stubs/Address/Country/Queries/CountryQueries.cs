// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): country queries.
namespace Bratalor.Address.Domain.Country.Queries;

public class CountryGetByIdQuery
{
    public string Id { get; set; }
}

public class CountryGetByNameQuery
{
    public string Name { get; set; }
}

public class CountryGetAllQuery
{
    public string Name { get; set; }
}
