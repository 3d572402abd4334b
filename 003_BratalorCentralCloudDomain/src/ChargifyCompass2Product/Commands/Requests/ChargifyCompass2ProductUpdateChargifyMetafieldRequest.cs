/*
 * Empty request that only selects the metafield update handler by its type.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests
{
	public class ChargifyCompass2ProductUpdateChargifyMetafieldRequest : IChargifyCompass2ProductRequest
	{
	}
}
