/*
 * Carries the failure that ends a running import. The aggregate rejects a null Error and wraps it
 * in an ErrorValueObject.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
public class InvoiceNetSuiteImportErrorRequest : IInvoiceNetSuiteImportRequest
{
    [Required]
    public ErrorModel Error { get; set; } = null!;
}
