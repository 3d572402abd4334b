/*
 * Input for replacing a month account metric's figures. The aggregate's Apply reads MonthMetrics
 * from it.
 */
#nullable enable

using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;

public class MonthAccountMetricChangeRequest : IMonthAccountMetricRequest
{
    [Required]
    public MonthMetricModel MonthMetrics { get; set; } = null!;

    [Required]
    public MonthMetricModel TotalMetrics { get; set; } = null!;
}
