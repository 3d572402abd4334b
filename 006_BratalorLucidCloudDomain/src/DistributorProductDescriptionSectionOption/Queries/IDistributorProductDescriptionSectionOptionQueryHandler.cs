/*
 * Single query for the description section options: it takes a get-all query object and returns an
 * unpaged enumerable of models.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

public interface IDistributorProductDescriptionSectionOptionQueryHandler
{
    Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllQuery query, CancellationToken cancellationToken = default);
}
