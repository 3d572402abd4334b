/*
 * Carries the replacement month and total metric models for an existing system month metric. Both
 * are required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

public class SystemMonthMetricChangeRequest : ISystemMonthMetricRequest
{
    [Required]
    public MonthMetricModel MonthMetrics { get; set; }
    
    [Required]
    public MonthMetricModel TotalMetrics { get; set; }
}
