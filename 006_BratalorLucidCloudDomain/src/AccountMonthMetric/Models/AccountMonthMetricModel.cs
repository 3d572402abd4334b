/*
 * Read model of one account month metric record. It holds the account and record ids, ETag, year
 * and month, aggregate info, and the month and running-total metric sets, all marked required. The
 * repository returns it on insert and update, and the query handler returns it for its reads.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Models
{
    public class AccountMonthMetricModel : IAggregateModel
    {
        public AccountMonthMetricModel()
        {
        }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string ETag { get; set; }

        [Required]
        public int Year { get; set; }

        [Required]
        public int Month { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public MonthMetricModel MonthMetrics { get; set; }

        [Required]
        public MonthMetricModel TotalMetrics { get; set; }
    }
}
