/*
 * Identifies one Chargify Compass 2 product record by id, bound by its attribute to the product
 * collection, with an optional ETag that the change command requires.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands
{
	public class ChargifyCompass2ProductIdentifier : AggregateIdentifier
	{
		public ChargifyCompass2ProductIdentifier() { }

		public ChargifyCompass2ProductIdentifier(string id)
		{
			Id = id;
		}

		public ChargifyCompass2ProductIdentifier(string id, string eTag)
		{
			Id = id;
			ETag = eTag;
		}

		[Identifier(CollectionNames.ChargifyCompass2Products)]
		public sealed override string Id { get; set; }
	}
}
