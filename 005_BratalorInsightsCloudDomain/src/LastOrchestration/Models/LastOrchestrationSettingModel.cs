/*
 * Settings record that pairs an orchestration Type with optional warning and auto-restart
 * durations; either TimeSpan may be left null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Models
{
    /// <summary>
    /// The thresholds for one orchestration Type.
    /// </summary>
    public class LastOrchestrationSettingModel
    {
        /// <summary>
        /// Data-annotation validation rejects a setting that has no Type.
        /// </summary>
        [Required]
        public string Type { get; set; }

        public TimeSpan? WarningThreshold { get; set; }

        public TimeSpan? AutoRestartThreshold { get; set; }
    }
}
