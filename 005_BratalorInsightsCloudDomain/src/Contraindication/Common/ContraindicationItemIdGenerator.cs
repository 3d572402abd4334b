/*
 * Builds the dot-separated item id strings stored on contraindications, which
 * ContraindicationItemIdParser reads back into identifiers.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Common
{
    public static class ContraindicationItemIdGenerator
    {
        public static string Generate(DistributorProductIdentifier identifier)
        {
            // Distributor "d1" and product "p7" give "distributors.d1.distributorproducts.p7";
            // virtual item "v9" gives "virtualitems.v9".
            var result = "distributors" + "." + identifier.DistributorId + "." + "distributorproducts" + "." + identifier.Id;

            return result;
        }

        public static string Generate(VirtualItemIdentifier identifier)
        {
            var result = "virtualitems" + "." + identifier.Id;

            return result;
        }
    }
}
