/*
 * Holds one account's metrics for one month, stored under that month's MonthId, with Year and
 * Month naming the month and MonthMetrics holding its figures; every property is marked Required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models
{
    public class MonthAccountMetricModel : IAggregateModel
    {
        public MonthAccountMetricModel()
        {
        }

        /// <summary>
        /// MonthId groups these records by month; the month roll-up reads every record that shares
        /// one MonthId.
        /// </summary>
        [Required]
        public string MonthId { get; set; }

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
    }
}
