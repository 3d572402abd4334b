/*
 * Declares category queries. The get and get-by-version signatures match
 * IPhysicalProductCategoriesReader, and a third overload reads from cache; all three return one
 * PhysicalProductCategoriesModel.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;

public interface IPhysicalProductCategoriesQueryHandler
{
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default);
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetFromCacheQuery query, CancellationToken cancellationToken = default);
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default);
}
