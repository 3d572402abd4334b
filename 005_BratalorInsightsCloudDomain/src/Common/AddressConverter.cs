/*
 * Copies a street address value object field by field into a new StreetAddressModel. All six
 * address fields are carried over unchanged.
 */
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common
{
    public static class AddressConverter
    {
        public static StreetAddressModel Convert(StreetAddressValueObject address)
        {
            // A null address gives a null model instead of an empty one, so optional addresses
            // pass straight through.
            if(address == null)
                return null;

            return new StreetAddressModel()
            {
                Line1 = address.Line1,
                Line2 = address.Line2,
                City = address.City,
                Province = address.Province,
                Country = address.Country,
                PostalCode = address.PostalCode
            };                
        }
    }
}
