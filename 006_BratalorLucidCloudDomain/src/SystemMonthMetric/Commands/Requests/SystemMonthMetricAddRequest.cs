/*
 * Input for adding one month's metrics. The command handler rejects it unless the command's Id
 * equals MonthIdCalculator.Calculate(Year, Month), and MonthMetrics and TotalMetrics carry the two
 * sets of figures.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests
{
    public class SystemMonthMetricAddRequest : ISystemMonthMetricRequest
    {
        [Required]
        public int Year { get; set; }

        [Required]
        public int Month { get; set; }

        [Required]
        public MonthMetricModel MonthMetrics { get; set; }

        [Required]
        public MonthMetricModel TotalMetrics { get; set; }
    }
}
