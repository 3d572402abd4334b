/*
 * Status of a results run: a state, a creation time, optional compass settings, and a nullable run
 * time, duration and error.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsRunModel
    {
        [Required]
        public CompassProgramRunResultsRunStateEnum State { get; set; }
        [Required]
        public DateTime CreateDate { get; set; }
        public DateTime? RunDate { get; set; }
        /// <summary>
        /// These three stay null until set, so null means no value was recorded.
        /// </summary>
        public TimeSpan? Duration { get; set; }
        public string Error { get; set; }
        public AccountSettingsCompassModel Settings { get; set; }
    }
}
