/*
 * Empty marker request: the metafield handler builds its data from stored products.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests
{
	using ZettaVision.CloudCore.Domain.Requests;

	public class ChargifyCompass5ProductUpdateChargifyMetafieldRequest : IChargifyCompass5ProductRequest
	{
	}
}
