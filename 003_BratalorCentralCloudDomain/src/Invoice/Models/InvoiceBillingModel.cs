/*
 * Holds an invoice's billing street address, which DataAnnotations validation requires to be set.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Address.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Invoice.Models
{
    public class InvoiceBillingModel
    {
        [Required]
        public StreetAddressModel Address { get; set; }
    }
}
