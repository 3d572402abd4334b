/*
 * Carries replacement month and running-total metrics for an existing record; Apply on the
 * aggregate copies both and leaves year and month unchanged.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests
{
    public class AccountMonthMetricChangeRequest : IAccountMonthMetricRequest, IAggregateRequest
    {
        [Required]
        public MonthMetricModel MonthMetrics { get; set; }

        [Required]
        public MonthMetricModel TotalMetrics { get; set; }
    }
}
