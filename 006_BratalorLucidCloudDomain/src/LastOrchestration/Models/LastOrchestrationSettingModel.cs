/*
 * Per-type settings record: a required Type and optional warning and auto-restart thresholds.
 */
#nullable enable

using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestration.Models;

public class LastOrchestrationSettingModel
{
    [Required]
    public string Type { get; set; } = null!;

    public TimeSpan? WarningThreshold { get; set; }
    public TimeSpan? AutoRestartThreshold { get; set; }
}
