/*
 * Builds the text ids for either end of a vector, such as "distributors.d1.distributorproducts.p9"
 * or "virtualitems.v5"; VectorItemIdParser reads these same formats back.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Common
{
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

    public static class VectorItemIdGenerator
    {
        public static string Generate(DistributorProductIdentifier identifier)
        {
            return $"distributors.{identifier.DistributorId}.distributorproducts.{identifier.Id}";
        }

        public static string Generate(VirtualItemIdentifier identifier)
        {
            return $"virtualitems.{identifier.Id}";
        }
    }
}
