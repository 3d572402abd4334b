/*
 * Maps a NetSuite item to a Chargify handle for credit memos; component and product IDs are
 * optional and may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportCreditMemoItemMappingModel
    {
        [Required]
        public int NetSuiteItemId { get; set; }
        [Required]
        public string ChargifyHandle { get; set; }
        public long? ChargifyComponentId { get; set; }
        public long? ChargifyProductId { get; set; }
    }
}
