/*
 * Describes one way to buy a product. Only Id is required; stock, dosage type and dosage amount
 * may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductPurchaseOptionModel
	{
		[Required]
		public string Id { get; set; }
		public bool? InStock { get; set; }
		public string DosageTypeId { get; set; }
		public decimal? DosageAmount { get; set; }
	}
}
