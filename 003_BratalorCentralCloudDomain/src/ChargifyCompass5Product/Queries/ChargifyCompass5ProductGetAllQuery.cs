/*
 * Query for stored Compass 5 products with optional search text and an optional archived filter.
 * Paged defaults to true; when it is false, the handler collects every page itself.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
	using ZettaVision.CloudCore.Domain;
	using ZettaVision.CloudCore.Domain.Models;

	[Identifier("ChargifyCompass5Products")]
	public class ChargifyCompass5ProductGetAllQuery
	{
		public ChargifyCompass5ProductGetAllQuery()
		{
			this.Paged = true;
		}

		public PageParametersModel PageParameters { get; set; }

		public string SearchText { get; set; }

		public bool? Archived { get; set; }

		public bool Paged { get; set; }
	}
}
