/*
 * Pairs a Chargify Compass 2 product identifier with a typed request, limited to this product's
 * request types, as an aggregate command with an optional user id.
 */
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands
{
	public class ChargifyCompass2ProductCommand<T> : AggregateCommand<ChargifyCompass2ProductIdentifier, T>
		where T : IChargifyCompass2ProductRequest
	{
		public ChargifyCompass2ProductCommand(ChargifyCompass2ProductIdentifier identifier, T request, string userId = null)
			: base(identifier, request, userId) { }
	}
}
