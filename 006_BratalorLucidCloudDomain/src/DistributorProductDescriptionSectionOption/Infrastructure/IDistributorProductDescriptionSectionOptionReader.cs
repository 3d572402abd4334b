/*
 * Loads the description section options with no filter or paging arguments and returns a plain
 * enumerable.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;

public interface IDistributorProductDescriptionSectionOptionReader
{
    Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> GetAllAsync(
        CancellationToken cancellationToken = default);
}
