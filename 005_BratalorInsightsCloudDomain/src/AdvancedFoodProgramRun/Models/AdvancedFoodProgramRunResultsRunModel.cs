/*
 * Records one results run: its state and creation date, plus an optional run date, duration and
 * error text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsRunModel
    {
        [Required]
        public AdvancedFoodProgramRunResultsRunStateEnum State { get; set; }

        [Required]
        public DateTime CreateDate { get; set; }

        public DateTime? RunDate { get; set; }

        public TimeSpan? Duration { get; set; }

        public string Error { get; set; }
    }
}
