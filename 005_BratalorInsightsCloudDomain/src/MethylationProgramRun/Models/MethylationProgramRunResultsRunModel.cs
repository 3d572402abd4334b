/*
 * Records the state of one results run: when it was created, when it ran, how long it took, and
 * any error text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models
{
    public class MethylationProgramRunResultsRunModel
    {
        [Required]
        public MethylationProgramRunResultsRunStateEnum State { get; set; }
        [Required]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// RunDate and Duration are nullable, so they stay null until set.
        /// </summary>
        public DateTime? RunDate { get; set; }
        public TimeSpan? Duration { get; set; }
        public string Error { get; set; }
    }
}
