/*
 * Generic command that pairs a Compass 5 product identifier with a typed request and an optional
 * user id, passing all three to the AggregateCommand base.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands
{
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
	using ZettaVision.CloudCore.Domain;

	public class ChargifyCompass5ProductCommand<T> : AggregateCommand<ChargifyCompass5ProductIdentifier, T> where T : IChargifyCompass5ProductRequest
	{
		public ChargifyCompass5ProductCommand(ChargifyCompass5ProductIdentifier identifier, T request, string userId = null)
			: base(identifier, request, userId)
		{
		}
	}
}
