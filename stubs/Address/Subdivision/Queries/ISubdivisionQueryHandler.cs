// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): the subdivision queries (Central's SubdivisionQueryHandler answers them).
using Bratalor.Address.Domain.Subdivision.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Address.Domain.Subdivision.Queries;

public interface ISubdivisionQueryHandler
{
    Task<SubdivisionModel> HandleAsync(SubdivisionGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<SubdivisionModel> HandleAsync(SubdivisionGetByNameQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<SubdivisionModel>> HandleAsync(SubdivisionGetAllQuery query, CancellationToken cancellationToken = default);
}
