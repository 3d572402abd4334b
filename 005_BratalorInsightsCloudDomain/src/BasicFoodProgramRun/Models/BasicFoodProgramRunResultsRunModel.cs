/*
 * Tracks the results run: a required state and creation date, plus an optional run date, duration
 * and error text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsRunModel
    {
        [Required]
        public BasicFoodProgramRunResultsRunStateEnum State { get; set; }

        public DateTime? RunDate { get; set; }

        public TimeSpan? Duration { get; set; }

        [Required]
        public DateTime CreateDate { get; set; }

        public string Error { get; set; }
    }
}
