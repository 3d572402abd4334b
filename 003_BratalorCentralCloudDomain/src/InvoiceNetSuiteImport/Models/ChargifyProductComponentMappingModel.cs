/*
 * Pairs a Chargify product handle with a Chargify component handle, and both are marked Required
 * for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

public class ChargifyProductComponentMappingModel
{
    [Required]
    public string ChargifyProductHandle { get; set; } = null!;
    [Required]
    public string ChargifyComponentHandle { get; set; } = null!;
}
