/*
 * Short listing entry for a product: distributor id with an optional abbreviation, product id,
 * name and archived flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductSummaryModel
	{
		[Required]
		public string DistributorId { get; set; }
		public string DistributorAbbreviation { get; set; }

		[Required]
		public string Id { get; set; }

		[Required]
		public string Name { get; set; }

		[Required]
		public bool Archived { get; set; }
	}
}
