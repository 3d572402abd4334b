/*
 * Describes one dosage option: its amount as text and as a decimal, its type and interval ids, and
 * whether it is the default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductDosageOptionModel
	{
		[Required]
		public String Amount { get; set; }

		[Required]
		public Decimal AmountAsDecimal { get; set; }

		[Required]
		public String TypeId { get; set; }

		[Required]
		public String IntervalId { get; set; }

		[Required]
		public Boolean Default { get; set; }
	}
}
