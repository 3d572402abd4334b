/*
 * Two empty query types that choose between a cached read and a direct read by type alone.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries
{
    public class PhysicalProductCategoriesGetFromCacheQuery
    {
    }

    public class PhysicalProductCategoriesGetQuery
    {
    }
}
