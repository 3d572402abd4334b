/*
 * Read model returned by the command and query handlers. It holds the account's monthly totals, an
 * AsOf time, a Dirty flag, and aggregate metadata with its ETag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Models
{
	public class AccountMetricModel : IAggregateModel
	{
		public AccountMetricModel()
		{
			// Dirty starts false, which is the same as the bool default.
			Dirty = false;
		}

		[Required]
		public string Id { get; set; }

		[Required]
		public string ETag { get; set; }

		[Required]
		public AggregateInfoModel AggregateInfo { get; set; }

		[Required]
		public MonthMetricModel TotalMetrics { get; set; }

		[Required]
		public DateTime AsOf { get; set; }

		[Required]
		public bool Dirty { get; set; }
	}
}
