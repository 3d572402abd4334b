/*
 * Holds an invoice's shipping details: a required price and street address, plus an optional
 * addressee, phone and shipping method summary.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Address.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceShippingModel
    {
        [Required]
        public decimal Price { get; set; }

        [Required]
        public StreetAddressModel Address { get; set; }

        public string Addressee { get; set; }

        public string Phone { get; set; }

        public ShippingMethodSummaryModel Method { get; set; }
    }
}
