// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): subdivision queries.
namespace Bratalor.Address.Domain.Subdivision.Queries;

public class SubdivisionGetByIdQuery
{
    public string CountryId { get; set; }
    public string Id { get; set; }
}

public class SubdivisionGetByNameQuery
{
    public string CountryId { get; set; }
    public string Name { get; set; }
}

public class SubdivisionGetAllQuery
{
    public string CountryId { get; set; }
    public string Name { get; set; }
}
