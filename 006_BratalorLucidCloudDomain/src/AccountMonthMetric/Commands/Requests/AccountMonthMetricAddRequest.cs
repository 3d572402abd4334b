/*
 * Carries the year, month, that month's metrics and the running total for creating one record; all
 * four are marked required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests
{
    public class AccountMonthMetricAddRequest : IAccountMonthMetricRequest, IAggregateRequest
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
