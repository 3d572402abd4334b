/*
 * Describes an opportunity by its company reference and sales rep employee id, plus the shared
 * ETag and aggregate info.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedOpportunity.Models
{
	public class OpportunityModel : IAggregateModel
	{
		public string Id { get; set; }

		public CompanyReferenceModel Company { get; set; }

		public string SalesRepEmployeeId { get; set; }

		public string ETag { get; set; }

		public AggregateInfoModel AggregateInfo { get; set; }
	}
}
