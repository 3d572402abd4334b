/*
 * Holds paging and filter options for listing service credit NetSuite import records. Each filter
 * is nullable or a reference, so any of them may be left unset.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;


/// <summary>
/// The identifier attribute ties the query to the import collection name.
/// </summary>
[Identifier("SubscriptionServiceCreditNetSuiteImports")]
public class SubscriptionServiceCreditNetSuiteImportGetAllQuery
{
	public PageParametersModel PageParameters { get; set; }

	public DateTime? CreatedOnOrAfter { get; set; }

	public DateTime? CreatedBefore { get; set; }

	public DateTime? ModifiedOnOrAfter { get; set; }

	public DateTime? ModifiedBefore { get; set; }

	public ProcessStatusEnum? Status { get; set; }

	public string SearchText { get; set; }
}
