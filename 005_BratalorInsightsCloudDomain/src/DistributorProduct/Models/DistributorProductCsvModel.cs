/*
 * Holds one flat row of distributor product data, with category names in a single string and
 * dosage and age limits as separate columns.
 */
namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductCsvModel
	{
		public string DistributorId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string CategoryNames { get; set; }
		public string Signature { get; set; }
		/// <summary>
		/// The nullable booleans and numbers let a missing value be told apart from false or zero.
		/// </summary>
		public bool? Linked { get; set; }
		public string GenderRestriction { get; set; }
		public double? MinimumAllowedAge { get; set; }
		public double? MaximumAllowedAge { get; set; }
		/// <summary>
		/// The dosage amount is stored as a whole-number numerator and denominator rather than as
		/// one decimal.
		/// </summary>
		public int? DosageAmountNumerator { get; set; }
		public int? DosageAmountDenominator { get; set; }
		public string DosageType { get; set; }
		public int? DosageTimesPerDay { get; set; }
		public bool? Archived { get; set; }
		public string Description { get; set; }
	}
}
