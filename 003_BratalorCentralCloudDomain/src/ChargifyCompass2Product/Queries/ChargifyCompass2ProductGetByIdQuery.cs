/*
 * Asks for a single stored Chargify Compass 2 product by its id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
	public class ChargifyCompass2ProductGetByIdQuery
	{
		[Identifier(CollectionNames.ChargifyCompass2Products)]
		public string Id { get; set; }
	}
}
