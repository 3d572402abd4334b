/*
 * Carries what a product display needs. Distributor id, product id and name are marked required by
 * data annotations. Image, description text and sections, detailed dosage options, stock state and
 * a purchase-option flag are all optional.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductDisplaySummaryModel
	{
		[Required]
		public String DistributorId { get; set; }

		[Required]
		public String Id { get; set; }

		[Required]
		public String Name { get; set; }

		public MasterAndHtmlImageModel Image { get; set; }
		public String Description { get; set; }
		public IEnumerable<DescriptionSectionWithNameModel> DescriptionSections { get; set; }
		public IEnumerable<DistributorProductDosageOptionWithDetailsModel> DosageOptions { get; set; }
		/// <summary>
		/// InStock is nullable, so stock can be unknown. HasPurchaseOption is a plain bool and
		/// reads false when it is not set.
		/// </summary>
		public Boolean? InStock { get; set; }
		public Boolean HasPurchaseOption { get; set; }
	}
}
