/*
 * Turns vector item id text back into a typed identifier, and picks the opposite end of a vector.
 * Parse splits on dots, accepts only the two formats VectorItemIdGenerator writes, and throws
 * InvalidOperationException for anything else.
 */
namespace Bratalor.Insights.Cloud.Domain.Vector.Common
{
    using System;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
    using Bratalor.Insights.Cloud.Domain.Vector.Models;
    using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

    public static class VectorItemIdParser
    {
        public static object Parse(string itemId)
        {
            RequiredStringValidator.Validate(itemId, nameof(itemId));

            var parts = itemId.Split('.');
            if (parts.Length < 2)
            {
                throw new InvalidOperationException("A Vector Item Id must have at least two parts");
            }

            // The type is chosen by the second-last segment, and only then is the exact segment
            // count enforced: "distributors.d1.distributorproducts.p9" yields
            // "distributorproducts" and "virtualitems.v5" yields "virtualitems". Because the split
            // happens on every dot, an id part that itself contains a dot adds segments and is
            // rejected.
            var secondLastPart = parts[parts.Length - 2];
            if (secondLastPart == "distributorproducts")
            {
                if (parts.Length != 4)
                {
                    throw new InvalidOperationException("A Vector Item Id for distributorproduct must have 4 parts");
                }

                if (parts[0] != "distributors")
                {
                    throw new InvalidOperationException("A Vector Item Id for distributorproduct must start with distributors");
                }

                // Each id segment, including an empty one such as in
                // "distributors..distributorproducts.p9", is checked by RequiredStringValidator,
                // with the segment name passed as the parameter name.
                RequiredStringValidator.Validate(parts[1], "distributors");
                RequiredStringValidator.Validate(parts[3], "distributorproducts");
                return new DistributorProductIdentifier(parts[1], parts[3]);
            }
            else if (secondLastPart == "virtualitems")
            {
                if (parts.Length != 2)
                {
                    throw new InvalidOperationException("A Vector Item Id for virtual items must have 2 parts");
                }

                RequiredStringValidator.Validate(parts[1], "virtualitems");
                return new VirtualItemIdentifier(parts[1]);
            }

            throw new InvalidOperationException($"Unable to find type for Vector Item Id {itemId}");
        }

        /// <summary>
        /// Returns the id at the other end of the vector. If both ends equal parentItemId, Item2Id
        /// is returned; a vector that does not touch parentItemId throws.
        /// </summary>
        public static string GetVectorItemId(string parentItemId, VectorModel vector)
        {
            if (vector.Item1Id == parentItemId)
            {
                return vector.Item2Id;
            }
            else if (vector.Item2Id == parentItemId)
            {
                return vector.Item1Id;
            }

            throw new InvalidOperationException($"Parent Item Id {parentItemId} must match one of the Item Ids");
        }
    }
}
