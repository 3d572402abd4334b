/*
 * Queries the Compass 2 product catalog; OnlyUnmapped drops products already stored as Chargify
 * records.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries
{
	public class ChargifyCompass2ProductGetAllCompass2Products
	{
		public ChargifyCompass2ProductGetAllCompass2Products()
		{
			OnlyUnmapped = false;
		}

		public bool OnlyUnmapped { get; set; }
	}
}
