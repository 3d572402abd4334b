/*
 * Turns a contraindication item id string back into a typed identifier, reversing
 * ContraindicationItemIdGenerator. The type is read from the second-to-last dot-separated segment,
 * and then the segment count and the parts are checked. The identifier is returned as object, so
 * callers test its type. Any id that matches neither format throws InvalidOperationException.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Common
{
    public static class ContraindicationItemIdParser
    {
        public static object Parse(string itemId)
        {
            RequiredStringValidator.Validate(itemId, nameof(itemId));

            var parts = itemId.Split('.');

            if( parts.Length < 2 )
            {
                throw new InvalidOperationException("A Contraindication Item Id must have at least two parts");
            }

            // For "distributors.d1.distributorproducts.p7" this is "distributorproducts", and for
            // "virtualitems.v9" it is "virtualitems". A part that itself contains a dot changes
            // the segment count and fails the length checks below.
            var lastTypePart = parts[parts.Length - 2];

            if( lastTypePart == "distributorproducts" )
            {
                if(parts.Length != 4)
                {
                    throw new InvalidOperationException("A Contraindication Item Id for distributorproduct must have 4 parts");
                }

                if(parts[0] != "distributors")
                {
                    throw new InvalidOperationException("A Contraindication Item Id for distributorproduct must start with distributors");
                }

                RequiredStringValidator.Validate(parts[1], "distributors");
                RequiredStringValidator.Validate(parts[3], "distributorproducts");

                return new DistributorProductIdentifier(parts[1], parts[3]);


            }
            else if( lastTypePart == "virtualitems")
            {
                if (parts.Length != 2)
                {
                    throw new InvalidOperationException("A Contraindication Item Id for virtual items must have 2 parts");
                }

                RequiredStringValidator.Validate(parts[1], "virtualitems");

                return new VirtualItemIdentifier(parts[1]);
            }
            else
            {
                throw new InvalidOperationException("Unable to find type for Contraindication Item Id " + itemId);
            }
        }
    }
}
