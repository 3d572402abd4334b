/*
 * Carries the NetSuite customer id, which the aggregate stores while Running once it passes
 * RequiredStringValidator.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportSetNetSuiteCustomerIdRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string NetSuiteCustomerId { get; set; } = null!;
}
