/*
 * Holds the fields for applying credits to one invoice: header values such as customer, currency,
 * payment option and date, plus a list of credit memo ids, each paired with an amount. Every
 * property is nullable, and nothing here checks for missing values.
 */
using System;
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

public class InvoiceNetSuiteImportAddInvoiceCreditModel
{
    public string? SubsidiaryId { get; set; }
    public string? CustomerId { get; set; }
    public string? NetSuiteCurrencyId { get; set; }
    public string? PaymentOptionId { get; set; }
    public DateTimeOffset? TranDate { get; set; }
    public string? Memo { get; set; }
    public string? InvoiceId { get; set; }
    public IEnumerable<InvoiceNetSuiteImportCreditMemoApplyModel>? CreditMemos { get; set; }
}

public class InvoiceNetSuiteImportCreditMemoApplyModel
{
    public string? CreditMemoId { get; set; }
    public decimal? Amount { get; set; }
}
