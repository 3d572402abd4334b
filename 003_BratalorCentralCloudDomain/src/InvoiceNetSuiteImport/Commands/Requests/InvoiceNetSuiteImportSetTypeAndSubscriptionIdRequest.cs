/*
 * Sets the import type and subscription id together on a running aggregate. Type is a non-nullable
 * enum, so an omitted value arrives as its default.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;

public class InvoiceNetSuiteImportSetTypeAndSubscriptionIdRequest: IInvoiceNetSuiteImportRequest
{
    [Required]
    public InvoiceNetSuiteImportTypeEnum Type { get; set; }

    [Required]
    public string SubscriptionId { get; set; } = null!;
}
