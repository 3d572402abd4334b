/*
 * Bundles a full product model with collections of dosage type and dosage interval models. This
 * lets the type and interval ids in its dosage options sit next to those entries.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Models
{
	public class DistributorProductWithDetailsModel
	{
		public DistributorProductModel DistributorProduct { get; set; }
		public IEnumerable<DosageTypeModel> DosageTypes { get; set; }
		public IEnumerable<DosageIntervalModel> DosageIntervals { get; set; }
	}
}
