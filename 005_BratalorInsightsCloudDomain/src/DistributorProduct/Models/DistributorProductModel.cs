/*
 * Holds the full state of a distributor product as an aggregate model. It has identity, ETag and
 * aggregate info for the IAggregateModel contract, text and image content, and region and category
 * ids. It also has client restrictions, linked and archived flags, a legacy id, and lists of
 * dosage and purchase options.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductModel : IAggregateModel
	{
		public String DistributorId { get; set; }
		public string Id { get; set; }
		public string ETag { get; set; }
		public AggregateInfoModel AggregateInfo { get; set; }
		public string Name { get; set; }
		public string LongDescription { get; set; }
		public string ShortDescription { get; set; }
		public string Description { get; set; }
		public IEnumerable<DescriptionSectionWithNameModel> DescriptionSections { get; set; }
		public MasterAndHtmlImageModel Image { get; set; }
		public IEnumerable<string> RegionIds { get; set; }
		public IEnumerable<string> CategoryIds { get; set; }
		public string Signature { get; set; }
		/// <summary>
		/// Linked and Archived are plain bools here, while the CSV row uses bool? for fields with
		/// the same names.
		/// </summary>
		public bool Linked { get; set; }
		public ClientRestrictionsModel ClientRestrictions { get; set; }
		public bool Archived { get; set; }
		public string LegacyId { get; set; }
		public IEnumerable<DistributorProductDosageOptionModel> DosageOptions { get; set; }
		public IEnumerable<DistributorProductPurchaseOptionModel> PurchaseOptions { get; set; }
	}
}
