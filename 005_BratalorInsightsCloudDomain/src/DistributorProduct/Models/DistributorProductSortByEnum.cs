/*
 * Lists the fields distributor products can be sorted by: id, name, or last modification.
 */
namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
    public enum DistributorProductSortByEnum
    {
        Id,
        Name,
        LastModified,
    }
}
