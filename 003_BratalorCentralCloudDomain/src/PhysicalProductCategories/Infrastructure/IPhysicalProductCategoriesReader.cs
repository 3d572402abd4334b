/*
 * Declares the storage read side for product categories. A plain get query or a get-by-version
 * query each returns a single model.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;


namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Infrastructure;

public interface IPhysicalProductCategoriesReader
{
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default);
    Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default);
}
