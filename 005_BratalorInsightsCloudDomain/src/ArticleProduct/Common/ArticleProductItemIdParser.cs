/*
 * Turns a dotted item id back into a DistributorProductIdentifier or a VirtualItemIdentifier, the
 * inverse of ArticleProductItemIdGenerator. The type is chosen from the second-to-last segment.
 * The segment count, the leading collection name and each id segment are then checked, and any
 * mismatch throws InvalidOperationException.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Common
{
    public static class ArticleProductItemIdParser
    {
        /// <summary>
        /// Returns object, so callers must test which identifier type they received.
        /// </summary>
        public static object Parse(string itemId)
        {
            RequiredStringValidator.Validate(itemId, nameof(itemId));
            var parts = itemId.Split('.');
            if (parts.Length < 2)
            {
                throw new InvalidOperationException("A ArticleProduct Item Id must have at least two parts");
            }

            // For distributors.d1.distributorproducts.p9 this is parts[2], distributorproducts;
            // for virtualitems.v1 it is parts[0], virtualitems.
            var topCollectionName = parts[parts.Length - 2];
            if (topCollectionName == "distributorproducts")
            {
                if (parts.Length != 4)
                {
                    throw new InvalidOperationException("A ArticleProduct Item Id for distributorproduct must have 4 parts");
                }

                if (parts[0] != "distributors")
                {
                    throw new InvalidOperationException("A ArticleProduct Item Id for distributorproduct must start with distributors");
                }

                RequiredStringValidator.Validate(parts[1], "distributors");
                RequiredStringValidator.Validate(parts[3], "distributorproducts");

                return new DistributorProductIdentifier(parts[1], parts[3]);
            }

            if (topCollectionName == "virtualitems")
            {
                if (parts.Length != 2)
                {
                    throw new InvalidOperationException("A ArticleProduct Item Id for virtual items must have 2 parts");
                }

                RequiredStringValidator.Validate(parts[1], "virtualitems");

                return new VirtualItemIdentifier(parts[1]);
            }

            // Any other second-to-last segment, as in a.b.c, ends here.
            throw new InvalidOperationException($"Unable to find type for ArticleProduct Item Id {itemId}");
        }
    }
}
