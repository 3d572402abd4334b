/*
 * Input for creating a month account metric. The command handler requires MonthId to match Year
 * and Month, and the aggregate stores MonthMetrics as a value object.
 */
#nullable enable

using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;

public class MonthAccountMetricAddRequest : IMonthAccountMetricRequest
{
    [Required]
    public int Year { get; set; }

    [Required]
    public int Month { get; set; }

    [Required]
    public MonthMetricModel MonthMetrics { get; set; } = null!;

    [Required]
    public MonthMetricModel TotalMetrics { get; set; } = null!;
}
