/*
 * Maps one Chargify software product, given by its handle and id, to a NetSuite class id, and all
 * three are Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

public class InvoiceNetSuiteImportClassSoftwareProductMappingModel
{
    [Required]
    public string ChargifyHandle { get; set; } = null!;
    [Required]
    public string ChargifyId { get; set; } = null!;
    [Required]
    public int NetSuiteClassId { get; set; }
}
