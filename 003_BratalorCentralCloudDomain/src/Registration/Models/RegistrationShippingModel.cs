/*
 * Holds the shipping choice for a registration: the required method plus an optional street
 * address, addressee, phone and hand cradle serial number.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationShippingModel
    {
        [Required()]
        public ShippingMethodSummaryModel Method { get; set; }

        public StreetAddressModel Address { get; set; }

        public string Addressee { get; set; }

        public string Phone { get; set; }

        public string HandCradleSerialNumber { get; set; }
    }
}
