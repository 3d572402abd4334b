namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;

using ZettaVision.CloudCore.Domain;

/// <summary>
/// Query for one import by id.
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportGetByIdQuery
{
	/// <summary>
	/// Gets or sets the id of the subscriptionServiceCreditNetSuiteImport.
	/// </summary>
	[Identifier("SubscriptionServiceCreditNetSuiteImports")]
	public string Id { get; set; }
}
