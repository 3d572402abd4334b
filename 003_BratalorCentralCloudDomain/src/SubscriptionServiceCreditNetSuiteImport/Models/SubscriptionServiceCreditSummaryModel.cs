namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Read-only summary assembled by the query handler from live billing data; it is not stored.
/// </summary>
public class SubscriptionServiceCreditSummaryModel
{
	/// <summary>
	/// Gets or sets the unique identifier for the Subscription.
	/// </summary>
	[Required]
	public string Id { get; set; }

	/// <summary>
	/// Gets or sets the date and time the last modification
	/// was made to this subscription in NetSuite
	/// and queried in Chargify.
	/// </summary>
	[Required]
	public DateTime SubscriptionLastModifiedDate { get; set; }

	/// <summary>
	/// Gets or sets the credit notes of this subscription.
	/// </summary>
	public IEnumerable<Bratalor.Chargify.Domain.CreditNote.Models.CreditNoteModel> CreditNotes { get; set; }

	/// <summary>
	/// Gets or sets the service credit balance of the subscription that this service
	/// credit net suite instance relates to.
	/// </summary>
	public decimal SubscriptionServiceCreditBalance { get; set; }
}
