/*
 * Read model for one Lucid import run. It holds the stored status, error, start and end times, and
 * import metrics. Duration, LockExpiration and Locked sit alongside these stored fields, and Id
 * and ETag come from the aggregate model contract.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models
{
	public class SubscriptionLucidImportModel : IAggregateModel
	{
		[Required] public string Id { get; set; }
		public string ETag { get; set; }

		[Required] public AggregateInfoModel AggregateInfo { get; set; }

		[Required] public DateTime SubscriptionLastModifiedDate { get; set; }
		[Required] public string CustomerId { get; set; }
		[Required] public ProcessStatusEnum Status { get; set; }
		/// <summary>
		/// Error and EndDate are nullable and carry no Required attribute, unlike StartDate.
		/// </summary>
		public ErrorModel Error { get; set; }
		[Required] public DateTime StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		[Required] public TimeSpan Duration { get; set; }
		public DateTime? LockExpiration { get; set; }
		[Required] public bool Locked { get; set; }
		public string LucidAccountId { get; set; }
		[Required] public ImportMetricsModel Metrics { get; set; }
	}
}
