/*
 * Looks up a product id by name or alias through a cache.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries
{
	using System.ComponentModel.DataAnnotations;

	public class ChargifyCompass5ProductGetIdByNameFromCacheQuery
	{
		[Required]
		public string Name { get; set; }
	}
}
