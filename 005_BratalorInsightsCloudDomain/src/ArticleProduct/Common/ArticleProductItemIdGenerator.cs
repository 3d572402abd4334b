/*
 * Builds the dotted string item ids that ArticleProductItemIdParser splits back into identifiers,
 * naming each collection followed by its id, for distributor products or virtual items.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Common
{
    public static class ArticleProductItemIdGenerator
    { 
        public static string Generate(DistributorProductIdentifier identifier)
        {
            // For distributor d1 and product p9 this yields
            // distributors.d1.distributorproducts.p9.
            return $"distributors.{identifier.DistributorId}.distributorproducts.{identifier.Id}";
        }

        public static string Generate(VirtualItemIdentifier identifier)
        {
            return $"virtualitems.{identifier.Id}";
        }
    }
}
