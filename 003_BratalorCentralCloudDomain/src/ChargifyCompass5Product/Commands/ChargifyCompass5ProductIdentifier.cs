/*
 * Identifies a Compass 5 product aggregate by Id with an optional ETag; the change handler
 * requires the ETag, while add needs only the Id.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands
{
	using ZettaVision.CloudCore.Domain;

	public class ChargifyCompass5ProductIdentifier : AggregateIdentifier
	{
		public ChargifyCompass5ProductIdentifier()
		{
		}

		public ChargifyCompass5ProductIdentifier(string id)
		{
			this.Id = id;
		}

		public ChargifyCompass5ProductIdentifier(string id, string eTag)
		{
			this.Id = id;
			this.ETag = eTag;
		}

		[Identifier("ChargifyCompass5Products")]
		public sealed override string Id { get; set; }
	}
}
