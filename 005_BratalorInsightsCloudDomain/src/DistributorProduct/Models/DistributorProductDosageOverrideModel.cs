/*
 * Picks one dosage option, by its identifying fields, for one product of one distributor. All
 * three members are required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductDosageOverrideModel
	{
		[Required]
		public String DistributorId { get; set; }

		[Required]
		public String Id { get; set; }
		[Required]
		public DistributorProductDosageOptionIdentifierModel DosageOption { get; set; }
	}
}
