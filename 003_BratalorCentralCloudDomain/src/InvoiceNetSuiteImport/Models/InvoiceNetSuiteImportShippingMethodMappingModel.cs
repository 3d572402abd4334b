/*
 * Maps an integer NetSuite ID to a string Id, both marked required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models
{
    public class InvoiceNetSuiteImportShippingMethodMappingModel
    {
        [Required]
        public int NetSuiteId { get; set; }
        [Required]
        public string Id { get; set; }
    }
}
