/*
 * Kinds of contraindication item: a virtual item or a distributor product, with VirtualItem as the
 * default.
 */
namespace Bratalor.Insights.Cloud.Domain.Contraindication.Models
{
    public enum ContraindicationItemTypeEnum
    {
        VirtualItem,
        DistributorProduct
    }
}
