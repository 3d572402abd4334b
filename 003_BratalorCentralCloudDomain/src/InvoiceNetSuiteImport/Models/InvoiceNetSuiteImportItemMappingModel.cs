/*
 * Maps a NetSuite item to a Chargify handle; the NetSuite discount item, Chargify component and
 * Chargify product IDs are optional, so each may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportItemMappingModel
    {
        [Required]
        public int NetSuiteItemId { get; set; }
        [Required]
        public string ChargifyHandle { get; set; }
        public int? NetSuiteDiscountItemId { get; set; }
        public long? ChargifyComponentId { get; set; }
        public long? ChargifyProductId { get; set; }
    }
}
