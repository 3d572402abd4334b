namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

using System;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Record of one service credit import; the credit memo id and import time are required.
/// </summary>
public class ServiceCreditImportModel
{
	/// <summary>
	/// Gets or sets the NetSuite credit memo Id matched to the corresponding service credit.
	/// </summary>
	[Required]
	public string NetSuiteCreditMemoId { get; set; }

	/// <summary>
	/// Gets or sets the date and time the import took place.
	/// </summary>
	[Required]
	public DateTime ImportedDateTime { get; set; }
}
