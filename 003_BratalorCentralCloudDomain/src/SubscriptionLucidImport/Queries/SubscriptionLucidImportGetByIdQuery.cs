/*
 * Query for a single Lucid import, looked up by its Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Queries
{
	public class SubscriptionLucidImportGetByIdQuery
	{
		[Identifier("SubscriptionLucidImports")]
		public string Id { get; set; }
	}
}
