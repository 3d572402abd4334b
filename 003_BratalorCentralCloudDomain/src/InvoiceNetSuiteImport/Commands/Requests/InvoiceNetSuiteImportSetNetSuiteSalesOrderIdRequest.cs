/*
 * Carries the NetSuite sales order id, which the aggregate stores only while Running and after it
 * passes RequiredStringValidator.
 */
using System.ComponentModel.DataAnnotations;
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportSetNetSuiteSalesOrderIdRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public string NetSuiteSalesOrderId { get; set; } = null!;
}
