namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

using ZettaVision.CloudCore.Domain;

/// <summary>
/// Query for a credit summary; the id must be a numeric subscription id.
/// </summary>
public class SubscriptionServiceCreditSummaryGetByIdQuery
{
	/// <summary>
	/// Gets or sets the global id of the subscription.
	/// </summary>
	[Identifier("SubscriptionServiceCreditNetSuiteImports")]
	public string Id { get; set; }
}
