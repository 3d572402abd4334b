/*
 * Query that fetches one Compass 5 product by its Id.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
	using ZettaVision.CloudCore.Domain;

	public class ChargifyCompass5ProductGetByIdQuery
	{
		[Identifier("ChargifyCompass5Products")]
		public string Id { get; set; }
	}
}
