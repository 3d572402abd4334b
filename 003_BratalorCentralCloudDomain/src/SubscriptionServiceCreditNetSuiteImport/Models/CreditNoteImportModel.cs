namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Credit memo produced for one credit note and the amount applied to it.
/// </summary>
public class CreditNoteImportCreditMemoInputModel
{
	/// <summary>
	/// Gets or sets the internal id of the credit memo sourced from Chargify.
	/// </summary>
	public string? CreditMemoId { get; set; }

	/// <summary>
	/// Gets or sets the amount applied to the credit memo.
	/// </summary>
	public decimal? AmountApplied { get; set; }
}

/// <summary>
/// Invoice produced for one credit note and the amount applied to it.
/// </summary>
public class CreditNoteImportInvoiceInputModel
{
	/// <summary>
	/// Gets or sets the internal id of the invoice sourced from Chargify.
	/// </summary>
	public string? InvoiceId { get; set; }

	/// <summary>
	/// Gets or sets the amount applied to the invoice.
	/// </summary>
	public decimal? AmountApplied { get; set; }
}

/// <summary>
/// Customer refund produced for one credit note.
/// </summary>
public class CreditNoteImportCustomerRefundModel
{
	/// <summary>
	/// Gets or sets the internal id of the customer refund sourced from Chargify.
	/// </summary>
	public string? CustomerRefundId { get; set; }
}

/// <summary>
/// Customer payment produced for one credit note, with its credit memos, invoice and refund; any of
/// these may be null.
/// </summary>
public class CreditNoteImportCustomerPaymentInputModel
{
	/// <summary>
	/// Gets or sets the list of credit memos that have been generated in NetSuite for one credit note.
	/// </summary>
	public List<CreditNoteImportCreditMemoInputModel>? CreditMemos { get; set; }

	/// <summary>
	/// Gets or sets the invoice that has been generated in NetSuite for one credit note.
	/// </summary>
	public CreditNoteImportInvoiceInputModel? Invoice { get; set; }

	/// <summary>
	/// Gets or sets the customer refund that has been generated in NetSuite for one credit note.
	/// </summary>
	public CreditNoteImportCustomerRefundModel? Refund { get; set; }
}

/// <summary>
/// Record of one credit note import; the credit note id and import time are required.
/// </summary>
public class CreditNoteImportModel
{
	/// <summary>
	/// Gets or sets the Chargify credit note Id matched to the corresponding NetSuite credit note.
	/// </summary>
	[Required]
	public string CreditNoteId { get; set; }

	/// <summary>
	/// Gets or sets the date and time the import took place.
	/// </summary>
	[Required]
	public DateTime ImportedDateTime { get; set; }

	/// <summary>
	/// Gets or sets the customer payment that has been generated in NetSuite for one credit note.
	/// </summary>
	public CreditNoteImportCustomerPaymentInputModel? CreditNoteImportCustomerPaymentInput { get; set; }
}
