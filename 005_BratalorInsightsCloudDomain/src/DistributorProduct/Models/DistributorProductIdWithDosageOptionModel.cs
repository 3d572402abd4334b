/*
 * Names a distributor's product and, optionally, one dosage option. Unlike the override model,
 * DosageOption here has no Required attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductIdWithDosageOptionModel
	{
		[Required]
		public String DistributorId { get; set; }

		[Required]
		public String Id { get; set; }

		public DistributorProductDosageOptionIdentifierModel DosageOption { get; set; }
	}
}
