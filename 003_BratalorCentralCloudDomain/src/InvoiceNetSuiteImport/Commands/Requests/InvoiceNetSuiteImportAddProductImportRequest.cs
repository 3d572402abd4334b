/*
 * Carries three required IDs that the aggregate sets together while Running. Its NetSuiteInvoiceId
 * also allows the run to be completed.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportAddProductImportRequest : IInvoiceNetSuiteImportRequest
{
    [Required]
    public string NetSuiteInvoiceId { get; set; } = null!;

    [Required]
    public string NetSuiteCustomerId { get; set; } = null!;

    [Required]
    public string ProductImportId { get; set; } = null!;
}
