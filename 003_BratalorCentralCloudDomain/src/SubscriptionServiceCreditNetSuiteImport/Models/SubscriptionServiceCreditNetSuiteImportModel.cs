namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

/// <summary>
/// Stored import aggregate, also carrying the subscription's balance history and the import's lock
/// state.
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportModel : IAggregateModel
{
	/// <summary>
	/// Gets or sets the unique identifier for the Import.
	/// </summary>
	[Required]
	public string Id { get; set; }
	
	/// <summary>
	/// Concurrency tag; null until the model has been stored.
	/// </summary>
	public string? ETag { get; set; }

	/// <summary>
	/// Required aggregate bookkeeping.
	/// </summary>
	[Required]
	public AggregateInfoModel AggregateInfo { get; set; }

	/// <summary>
	/// Gets or sets the date and time the last modification
	/// was made to the corresponding subscription in NetSuite
	/// and queried in Chargify.
	/// </summary>
	[Required]
	public DateTime SubscriptionLastModifiedDate { get; set; }

	/// <summary>
	/// Gets or sets the currency in which the subscription
	/// was taken out. This must be the same as the currency
	/// accepted by the NetSuite Customer Refund and Customer Payment Applications
	/// this Service Credit NetSuite import is associated with.
	/// </summary>
	public string? SubscriptionCurrency { get; set; }

	/// <summary>
	/// Gets or sets the import status.
	/// </summary>
	[Required]
	public ProcessStatusEnum Status { get; set; }

	/// <summary>
	/// Gets or sets the import error model.
	/// </summary>
	public ErrorModel? Error { get; set; }

	/// <summary>
	/// Gets or sets the import start date.
	/// </summary>
	[Required]
	public DateTime StartDate { get; set; }

	/// <summary>
	/// Gets or sets the import end date.
	/// </summary>
	public DateTime? EndDate { get; set; }

	/// <summary>
	/// Gets or sets the import duration.
	/// </summary>
	[Required]
	public TimeSpan Duration { get; set; }

	/// <summary>
	/// Gets or sets the instance lock expiration time.
	/// </summary>
	public DateTime? LockExpiration { get; set; }

	/// <summary>
	/// Gets or sets whether the instance is locked for editing.
	/// </summary>
	[Required]
	public bool Locked { get; set; }

	/// <summary>
	/// Gets or sets the import metrics.
	/// </summary>
	[Required]
	public ImportMetricsModel Metrics { get; set; }

	/// <summary>
	/// Gets or sets the list of service credit imports.
	/// </summary>
	public IEnumerable<ServiceCreditImportModel>? ServiceCreditImports { get; set; }

	/// <summary>
	/// Gets or sets the list of credit note imports.
	/// </summary>
	public IEnumerable<CreditNoteImportModel>? CreditNoteImports { get; set; }

	/// <summary>
	/// Gets or sets the service credit balance of the subscription that this service
	/// credit net suite instance relates to.
	/// </summary>
	public decimal SubscriptionServiceCreditBalance { get; set; }

	/// <summary>
	/// Gets or sets the list of service credit balance history of the subscription that this service
	/// credit net suite instance relates to.
	/// </summary>
	public IEnumerable<decimal>? SubscriptionServiceCreditBalanceHistory { get; set; }

	/// <summary>
	/// Gets or sets when the service credit net suite import started.
	/// </summary>
	public DateTime? ImportStarted { get; set; }

	/// <summary>
	/// Gets or sets when the service credit net suite import ended.
	/// </summary>
	public DateTime? ImportEnded { get; set; }

	/// <summary>
	/// Gets or sets whether we run only the credit note import or whether
	/// we also do the service credit import.
	/// </summary>
	public bool RunOnlyCreditNoteImport { get; set; }
}
