/*
 * Keeps the six parts of a street address, copied from a StreetAddressModel, with private setters
 * so that only this class writes them.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// A street address as an aggregate keeps it, copied from the model.
    /// </summary>
    public class StreetAddressValueObject
    {
        private StreetAddressValueObject()
        {
        }

        /// <summary>
        /// Copies each field as given, with no trimming or checks, so blank or null lines stay as
        /// they were; a null model throws NullReferenceException.
        /// </summary>
        public StreetAddressValueObject(StreetAddressModel model)
        {
            this.Line1 = model.Line1;
            this.Line2 = model.Line2;
            this.City = model.City;
            this.Province = model.Province;
            this.PostalCode = model.PostalCode;
            this.Country = model.Country;
        }

        public string Line1 { get; private set; }

        public string Line2 { get; private set; }

        public string City { get; private set; }

        public string Province { get; private set; }

        public string PostalCode { get; private set; }

        public string Country { get; private set; }
    }
}
