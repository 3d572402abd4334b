/*
 * Implicit values: VirtualItem is 0 and DistributorProduct 1, so reordering swaps them.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Models
{
    public enum VectorItemTypeEnum
    {
        VirtualItem,
        DistributorProduct
    }
}
