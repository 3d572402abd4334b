/*
 * Pairs a NetSuite location ID with a Chargify location ID; both are marked required for
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportLocationMappingModel
    {
        [Required]
        public int NetSuiteLocationId { get; set; }
        [Required]
        public string ChargifyLocationId { get; set; }
    }
}
