/*
 * Query for Pro products; OnlyUnmapped, false by default, drops those whose id already belongs to
 * a Compass 5 product.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
	public class ChargifyCompass5ProductGetAllProProducts
	{
		public ChargifyCompass5ProductGetAllProProducts()
		{
			this.OnlyUnmapped = false;
		}

		public bool OnlyUnmapped { get; set; }
	}
}
