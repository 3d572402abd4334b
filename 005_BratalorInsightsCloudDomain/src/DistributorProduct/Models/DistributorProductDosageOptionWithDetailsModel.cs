/*
 * Pairs a dosage option with the display names of its type and interval, and with the number of
 * times per day that interval stands for.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductDosageOptionWithDetailsModel
	{
		[Required]
		public DistributorProductDosageOptionModel DosageOption { get; set; }
		[Required]
		public String TypeName { get; set; }
		[Required]
		public String IntervalName { get; set; }
		[Required]
		public Decimal IntervalTimesPerDay { get; set; }
	}
}
