/*
 * Maps a named group of Chargify products, listed by handles and ids, to one NetSuite class id;
 * both lists may be null. Required cannot fail on the int class id, so zero passes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

public class InvoiceNetSuiteImportClassPhysicalProductMappingModel
{
    [Required]
    public string Name { get; set; } = null!;
    public IEnumerable<string>? ChargifyHandles { get; set; }
    public IEnumerable<string>? ChargifyIds { get; set; }
    [Required]
    public int NetSuiteClassId { get; set; }
}
