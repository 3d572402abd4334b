/*
 * Read model returned by the month-metric handlers: insert, update and query results all take this
 * shape. Besides Id, ETag, Year and Month it holds aggregate info and the month and total metric
 * sets, all marked Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models
{
    public class SystemMonthMetricModel : IAggregateModel
    {
        public SystemMonthMetricModel()
        {
        }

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
