/*
 * Names a dosage option by its amount, type id and interval id, leaving out the decimal amount and
 * the default flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductDosageOptionIdentifierModel
	{
		/// <summary>
		/// Leaves all three properties null.
		/// </summary>
		public DistributorProductDosageOptionIdentifierModel()
		{
		}

		/// <summary>
		/// Copies the three identifying strings from a full option. A null model throws
		/// NullReferenceException.
		/// </summary>
		public DistributorProductDosageOptionIdentifierModel(DistributorProductDosageOptionModel model)
		{
			Amount = model.Amount;
			TypeId = model.TypeId;
			IntervalId = model.IntervalId;
		}

		[Required]
		public string Amount { get; set; }

		[Required]
		public string TypeId { get; set; }

		[Required]
		public string IntervalId { get; set; }
	}
}
